// Stand-in for the Multitool's API server, which cannot be had. It serves on 127.0.0.1 under
// /api/v1/multitool: GET /version answers the latest version it was started with, and
// GET /version/getPatches/<BL2|TPS>-<version> the patch backups that the engine stored on this
// machine for that game and version, encoded as APIHelper.GetDataFromAPI reads them.
using BorderlandsMTLibrary.Classes;
using BorderlandsMTLibrary.Games;
using BorderlandsMTLibrary.Helpers;
using ProtoBuf;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

namespace MultitoolApi
{
    public static class Program
    {
        private const string BasePath = "/api/v1/multitool";
        private const string PatchesPath = "/version/getPatches/";

        public static void Main(string[] args)
        {
            string latestVersion = args.Length > 0 ? args[0] : "1.0";
            int port = args.Length > 1 ? int.Parse(args[1]) : 1337;
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}{BasePath}/");
            listener.Start();
            Console.WriteLine($"Serving http://127.0.0.1:{port}{BasePath} (latest version {latestVersion})");

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string body = Answer(context.Request, latestVersion);
                context.Response.StatusCode = body == null ? 404 : 200;
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>The answer's body, or null for a path that is not served.</summary>
        private static string Answer(HttpListenerRequest request, string latestVersion)
        {
            string path = request.Url.AbsolutePath.Substring(BasePath.Length);
            if (request.HttpMethod != "GET")
            {
                return null;
            }
            if (path == "/version")
            {
                return JsonSerializer.Serialize(new { LatestVersion = latestVersion });
            }
            if (!path.StartsWith(PatchesPath))
            {
                return null;
            }

            string[] gameAndVersion = path.Substring(PatchesPath.Length).Split('-', 2);
            if (gameAndVersion.Length != 2 || (gameAndVersion[0] != "BL2" && gameAndVersion[0] != "TPS"))
            {
                return null;
            }
            return EncodeBackups(gameAndVersion[0] == "BL2" ? GamesEnum.Bl2 : GamesEnum.BlTps, gameAndVersion[1]);
        }

        /// <summary>
        /// The stored set with its names and version encoded, as base64 protobuf; empty when none
        /// is stored.
        /// </summary>
        private static string EncodeBackups(GamesEnum game, string version)
        {
            var patchBackups = new PatchBackups(version);
            if (!patchBackups.DoesBackupExist(game))
            {
                return string.Empty;
            }

            patchBackups = patchBackups.GetBackups(game);
            foreach (Patch patch in patchBackups.Patches)
            {
                patch.Name = StringCoder.EncryptDecrypt(patch.Name);
            }
            patchBackups.Version = StringCoder.EncryptDecrypt(patchBackups.Version);
            using (var memStream = new MemoryStream())
            {
                Serializer.Serialize(memStream, patchBackups);
                return Convert.ToBase64String(memStream.ToArray());
            }
        }
    }
}
