using Newtonsoft.Json;
using ProtoBuf;
using System;
using System.IO;
using System.Net;

namespace BorderlandsHexMultitool.Services
{
    public static class APIHelper
    {
        public static T GetJsonFromAPI<T>(string endpoint)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Properties.Settings.Default.ApiUrl + endpoint);
                request.AllowAutoRedirect = false;
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream stream = httpWebResponse.GetResponseStream())
                    {
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            return JsonConvert.DeserializeObject<T>(sr.ReadToEnd());
                        }
                    }
                }
            }
            catch
            {
            }

            return default;
        }

        public static T GetDataFromAPI<T>(string endpoint)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Properties.Settings.Default.ApiUrl + endpoint);
                request.AllowAutoRedirect = false;
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream stream = httpWebResponse.GetResponseStream())
                    {
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            var dataResult = sr.ReadToEnd();
                            if (String.IsNullOrEmpty(dataResult))
                            {
                                return default;    
                            }
                            using (var memStream = new MemoryStream(Convert.FromBase64String(dataResult)))
                            {
                                memStream.Position = 0;
                                return Serializer.Deserialize<T>(memStream);
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return default;
        }


        public static string GetStringFromAPI(string endpoint)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Properties.Settings.Default.ApiUrl + endpoint);
                request.AllowAutoRedirect = false;
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream stream = httpWebResponse.GetResponseStream())
                    {
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            return sr.ReadToEnd();
                        }
                    }
                }
            }
            catch
            {
            }

            return string.Empty;
        }
    }
}
