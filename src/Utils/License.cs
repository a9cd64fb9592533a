/*
 * The licence that unlocks the FootX device. A licence is requested from the licence server set in
 * the LicenseServer setting, which answers with the licence text for the user, and is kept in the
 * License setting. A stored licence is valid only for the user it was issued to, named on its
 * first line. There is no local way to make one.
 */
using ForcePlatform.Managers;
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace ForcePlatform.Utils
{
    public static class License
    {
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Posts the user name to the licence server. Returns the licence it sends, or "" after
        /// calling onError with the server's refusal or the failure's message.
        /// </summary>
        public static async Task<string> RequestLicenseAsync(string username, Action<string> onError)
        {
            try
            {
                string body = JsonSerializer.Serialize(new { username });
                using StringContent content = new StringContent(body, Encoding.UTF8, "application/json");
                using HttpResponseMessage response = await client.PostAsync(SettingsManager.LicenseServer, content);
                string answer = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    return answer;
                }
                onError(answer);
            }
            catch (Exception ex)
            {
                onError(ex.Message);
            }
            return "";
        }

        public static void SaveLicense(string license)
        {
            SettingsManager.License = license;
        }

        public static bool IsLicenseValid(string username)
        {
            if (string.IsNullOrEmpty(username))
                return false;

            string license = SettingsManager.License ?? "";
            return license.Split('\n')[0].Trim() == username;
        }
    }
}
