/*
 * Serves the Index action by returning its default view, with no model.
 */
using System;
using System.Web.Mvc;

namespace ALSARA.Web.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
    }
}
