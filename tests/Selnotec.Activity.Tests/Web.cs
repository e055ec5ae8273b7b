using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace Selnotec.Activity.Tests
{
    /// <summary>The host's part: a site folder whose web.config holds the test settings, and the current request.</summary>
    static class Web
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "selnotec-site", "www");

        public static void Request(string page, string query)
        {
            Directory.CreateDirectory(Root);
            File.Copy(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, Path.Combine(Root, "web.config"), true);
            AppDomain.CurrentDomain.SetData(".appPath", Root + "/");
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest(page, query, new StringWriter()));
        }
    }
}
