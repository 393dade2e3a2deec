/*
 * Talks to the company's cloud service, at the address in the app setting CloudServerUrl. Each
 * request runs off the UI thread and answers the window that made the helper: the login through
 * FirstTimeSetup.ReceiveLoginInfo, a new sim ID through the window's SendInfo. A failed save is
 * logged through the window's logger.
 */
using CynoTo.Containers;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace CynoTo.Handlers
{
    public class WebRequestsHelper
    {
        private static readonly HttpClient client = new HttpClient { BaseAddress = new Uri(ConfigurationManager.AppSettings["CloudServerUrl"]) };

        private readonly FirstTimeSetup fts;
        private readonly Action<string> sendInfo;
        private readonly TextLogger logger;

        public WebRequestsHelper(FirstTimeSetup window)
        {
            fts = window;
            sendInfo = window.SendInfo;
            logger = window.logger;
        }

        public WebRequestsHelper(MainWindow window)
        {
            sendInfo = window.SendInfo;
            logger = window.logger;
        }

        // Answers the user's LoginInfo as JSON, else err1 (wrong username or password),
        // err2 (server error), err3 with the status code (any other failure) or err4 (no server)
        public void SendLogin(string username, string password)
        {
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage reply = await Post("login", new { username, password });
                    if (reply.IsSuccessStatusCode) { fts.ReceiveLoginInfo(await reply.Content.ReadAsStringAsync()); }
                    else if (reply.StatusCode == HttpStatusCode.Unauthorized) { fts.ReceiveLoginInfo("err1"); }
                    else if ((int)reply.StatusCode >= 500) { fts.ReceiveLoginInfo("err2"); }
                    else { fts.ReceiveLoginInfo("err3", ((int)reply.StatusCode).ToString()); }
                }
                catch (Exception exc) when (exc is HttpRequestException || exc is TaskCanceledException)
                {
                    fts.ReceiveLoginInfo("err4");
                }
            });
        }

        // Answers the new sim ID, else err1 (request refused), err2 (server error) or err3 (no server)
        public void RegisterNewSimId(string simName, string teamViewerId, string salesforceId, string userId, string orgId)
        {
            Task.Run(async () =>
            {
                string info;
                try
                {
                    HttpResponseMessage reply = await Post("sims", new { simName, teamViewerId, salesforceId, userId, orgId });
                    info = reply.IsSuccessStatusCode ? (await reply.Content.ReadAsStringAsync()).Trim() : (int)reply.StatusCode >= 500 ? "err2" : "err1";
                }
                catch (Exception exc) when (exc is HttpRequestException || exc is TaskCanceledException)
                {
                    info = "err3";
                }
                sendInfo(info);
            });
        }

        public void SendSaveData(SaveInfo saveInfo, string simId, string userId)
        {
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage reply = await Post("sims/" + Uri.EscapeDataString(simId) + "/config", new { userId, config = saveInfo });
                    if (!reply.IsSuccessStatusCode)
                    {
                        logger.LogError("Failed to save config data to server.", "", ((int)reply.StatusCode).ToString());
                    }
                }
                catch (Exception exc) when (exc is HttpRequestException || exc is TaskCanceledException)
                {
                    logger.LogError("Failed to save config data to server. " + exc.Message, exc.StackTrace, "");
                }
            });
        }

        private static Task<HttpResponseMessage> Post(string path, object body)
        {
            return client.PostAsync(path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));
        }
    }
}
