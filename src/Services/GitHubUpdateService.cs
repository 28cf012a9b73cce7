using BorderlandsMTLibrary;
using BorderlandsMTLibrary.Games;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Linq;
using BorderlandsHexMultitool.Services.ServiceEnum;

namespace BorderlandsHexMultitool.Services
{
    public class GitHubUpdateService
    {
        public static WebBrowser webBrowser { get; set; }
        public bool CheckForUpdate(ServiceEnums.EUpdateService service)
        {
            switch (service)
            {
                case ServiceEnums.EUpdateService.PluginLoader:
                    break;
                case ServiceEnums.EUpdateService.Autoexec:
                    GetInstalledVersion(ServiceEnums.EUpdateService.Autoexec);
                    break;
                case ServiceEnums.EUpdateService.CommandInjector:
                    break;
            }

            return false;
        }

        private string GetInstalledVersion(ServiceEnums.EUpdateService service)
        {
            string path = "";
            switch (FileStreamHelper.SelectedGame)
            {
                case GamesEnum.Bl2:
                    path = FileStreamHelper.Bl2Path.Replace($"Win32\\Borderlands2.exe", "");
                    break;
                case GamesEnum.BlTps:
                    path = FileStreamHelper.BlTpsPath.Replace($"Win32\\BorderlandsPreSequel.exe", "");
                    break;
            }
            Uri documentLocation;

            switch (service)
            {
                case ServiceEnums.EUpdateService.PluginLoader:
                    documentLocation = new Uri("");
                    break;
                case ServiceEnums.EUpdateService.Autoexec:
                    documentLocation = new Uri(@"https://downloads.example/autoexec-dll");
                    break;
                case ServiceEnums.EUpdateService.CommandInjector:
                    documentLocation = new Uri("");
                    break;
                default:
                    break;
            }

            return "";
        }
        private static void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            HtmlElement htmlElementList = webBrowser.Document.GetElementsByTagName("table")
                .Cast<HtmlElement>()
                .Where(x => x.GetAttribute("className") == "files js-navigation-container js-active-navigation-container")
                .FirstOrDefault();

            foreach (var htmlTableChild in htmlElementList.Children[0].Children)
            {
                if ((htmlTableChild as HtmlElement).GetAttribute("className") == "js-navigation-item")
                {
                    foreach (var htmlTableChildChild in (htmlTableChild as HtmlElement)?.Children)
                    {
                        var versionElemente = (htmlTableChildChild as HtmlElement).Children
                            .Cast<HtmlElement>().Where(x => x.GetAttribute("tagName") == "TIME-AGO");
                    }

                }
            }
        }
    }
}
