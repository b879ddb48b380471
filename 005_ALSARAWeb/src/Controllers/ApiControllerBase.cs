/*
 * Base class for the API controllers. Each subclass assigns Uow in its constructor and then calls
 * Init, which runs Log. Log reads the raw request body, stores it through Uow.Log and keeps it in
 * RawText, ignoring any error along the way.
 */
using ALSARA.Data.Contracts;
using System.Text;
using System.Web;
using System.Web.Http;

namespace ALSARA.Web.Controllers
{
    public abstract class ApiControllerBase : ApiController
    {
        public IDMDBUow Uow { get; set; }
        public string RawText { get; set; }

        /// <summary>
        /// Uow must be set before this call; if it is null, Log's exception is swallowed and
        /// RawText stays null.
        /// </summary>
        public void Init()
        {
            Log();
        }

        public void Log()
        {
            try
            {
                // Non-seekable streams are skipped because the rewind below needs Position.
                if (!HttpContext.Current.Request.InputStream.CanSeek)
                    return;

                var request = HttpContext.Current.Request;
                var bytes = new byte[request.InputStream.Length];
                request.InputStream.Read(bytes, 0, bytes.Length);
                // Rewinding lets Web API model binding read the body again after it has been
                // logged.
                request.InputStream.Position = 0;
                // ASCII decoding turns any non-ASCII byte into '?', so the logged text can differ
                // from the bytes sent.
                string requestBody = Encoding.ASCII.GetString(bytes);
                if (string.IsNullOrEmpty(requestBody)) return;
                // Caps the text at 8000 characters; for example, a 9000-character body keeps its
                // first 8000.
                if(requestBody.Length > 8000)
                {
                    requestBody = requestBody.Substring(0, 8000);
                }
                Uow.Log(requestBody);
                this.RawText = requestBody;
            }
            catch
            {
                // Ignored, primary purpose of this call is just to log
            }
        }
    }
}
