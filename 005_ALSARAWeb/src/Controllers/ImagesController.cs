/*
 * Stores uploaded images and returns them by name. Put lets the multipart provider write each file
 * part to a temporary file under App_Data. For each part it reads the bytes into a Data_Images_T,
 * commits it and deletes the temporary file. Get looks an image up by the temporary file's name
 * and returns its bytes.
 */
using ALSARA.Data.Contracts;
using ALSARA.Data.Models;
using ALSARA.ORM;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Hosting;
using System;

namespace ALSARA.Web.Controllers
{
    public class ImagesController : ApiControllerBase
    {

        public ImagesController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        [ActionName("add")]
        public async Task<HttpResponseMessage> Put(string key, string token)
        {
            // The provider saves each file part on disk under App_Data with a generated name
            // before the loop runs.
            var provider = new MultipartFormDataStreamProvider(HostingEnvironment.MapPath("~/App_Data"));
            await Request.Content.ReadAsMultipartAsync(provider);
            var result = new HttpResponseMessage(HttpStatusCode.OK);

            foreach (var file in provider.FileData)
            {
                var fileinfo = new FileInfo(file.LocalFileName);
                // The temporary file's name becomes ImageGuid, the value that Get later takes as
                // id.
                var fileData = new Data_Images_T { ImageGuid = fileinfo.Name };

                try
                {
                    if (fileinfo.Exists)
                    {
                        fileData.Image = File.ReadAllBytes(file.LocalFileName);

                        //Persist the data
                        fileData.PhysicalPath = file.Headers.ContentDisposition.FileName.Replace(@"""", @"");
                        Uow.Images.Add(fileData, key, token);
                        // Commit runs once per file, so files saved earlier stay committed if a
                        // later one throws.
                        Uow.Commit();

                        result = new HttpResponseMessage(HttpStatusCode.OK);
                    }
                }
                finally
                {
                    // Runs even when reading or saving throws, so the temporary file is still
                    // removed.
                    fileinfo.Delete();
                }
            }
            // OK is returned even when the request had no file parts.
            return result;

        }

        public HttpResponseMessage Get(string id, string key, string token)
        {
            var result = new HttpResponseMessage(HttpStatusCode.OK);
            var img = Uow.Images.GetImageByGuid(id, key, token);
            // A missing image gives 200 with an empty body, not 404.
            if (img == null) return result;

            result.Content = new ByteArrayContent(img.Image);
            // The header is always image/jpeg, whatever format was uploaded.
            result.Content.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
            return result;
        }

    }
}
