/*
 * Gives static access to settings: a shared IConfiguration read from appsettings.json when the
 * class is first used, and a helper that reads one key from any JSON file.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Json;

namespace DraraLin.Common
{
    public static class AppSettingsHelper
    {
        public static IConfiguration Configuration { get; set; }

        static AppSettingsHelper()
        {
            
                Configuration = new ConfigurationBuilder()
                    .Add(new JsonConfigurationSource
                    {
                        Path = "appsettings.json",
                        ReloadOnChange = true
                    })
                    .Build();
        }
        public static string GetJson(string jsonPath, string key)
        {
            // Each call builds a new configuration and rereads the file. A missing file throws,
            // and a missing key returns null. Nested keys use colon paths such as "a:b".
            var config = new ConfigurationBuilder()
                .AddJsonFile(jsonPath)
                .Build();
            return config.GetSection(key).Value;
        }
    }
}
