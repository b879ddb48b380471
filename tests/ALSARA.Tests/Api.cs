using System;
using System.Data.SQLite;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using ALSARA.Data.Helpers;
using ALSARA.ORM;
using ALSARA.Web;
using Newtonsoft.Json;

namespace ALSARA.Tests
{
    /// <summary>
    /// The service as the program joins it (WebApiConfig routes, the Ninject resolver, ALSARAUow),
    /// in memory, over a fresh SQLite database made from the shipped schema.
    /// </summary>
    public class Api : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "alsara-" + Guid.NewGuid().ToString("N"));
        readonly HttpClient _client;

        public Api()
        {
            Directory.CreateDirectory(Folder);
            AppDomain.CurrentDomain.SetData("DataDirectory", Folder);
            using (var connection = new SQLiteConnection("data source=" + Path.Combine(Folder, "ALSARA.db")))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ALSARAContext.sql"));
                command.ExecuteNonQuery();
            }
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            IocConfig.RegisterIoc(config);
            config.IncludeErrorDetailPolicy = IncludeErrorDetailPolicy.Always;
            _client = new HttpClient(new HttpServer(config));
        }

        public void Add(params object[] rows)
        {
            using (var db = new ALSARAContext())
            {
                foreach (var row in rows)
                    db.Set(row.GetType()).Add(row);
                db.SaveChanges();
            }
        }

        public HttpResponseMessage Send(HttpMethod method, string url, object body = null)
        {
            var request = new HttpRequestMessage(method, "http://localhost/" + url);
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return _client.SendAsync(request).Result;
        }

        public T Get<T>(string url)
        {
            return JsonConvert.DeserializeObject<T>(Send(HttpMethod.Get, url).Content.ReadAsStringAsync().Result);
        }

        public T Put<T>(string url, object body)
        {
            return JsonConvert.DeserializeObject<T>(Send(HttpMethod.Put, url, body).Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Stores a user with the password encoded as the program stores it, signs in by name and
        /// returns "key/token" as the routes take them; the key is what a client computes.
        /// </summary>
        public string SignIn(string name, string password, string employeeId = null)
        {
            var security = new SecurityHelper(null, null, null);
            Add(new Settings_Users_T { Name = name, Password = security.Encode(password), EmployeeID = employeeId });
            var token = Get<string>("api2/auth?user=" + name);
            return security.Hash_SHA256(token, security.HashPassword(password)) + "/" + token;
        }

        /// <summary>
        /// Stores the device and signs in as "DEVICE" + its code; the key is made from its
        /// DeviceToken without spaces, as a time clock computes it.
        /// </summary>
        public string SignInDevice(Data_MobileDevice_T device)
        {
            var security = new SecurityHelper(null, null, null);
            Add(device);
            var token = Get<string>("api2/auth?user=DEVICE" + device.DeviceCode);
            return security.Hash_SHA256(token, security.HashPassword(device.DeviceToken.Replace(" ", ""))) + "/" + token;
        }

        public void Dispose()
        {
            _client.Dispose();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
