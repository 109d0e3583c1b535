/*
 * Works out the listen address and the HTTP and HTTPS ports from the first three command-line
 * arguments. It falls back to the local IP, 80 and 443, and stores the HTTPS port so HttpsPort can
 * return it later. GetIpAdressAndPort must run first, or HttpsPort reads 0.
 */
using Commons.Utils;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.CommandLine;
using System.Net;

namespace DraraLin.Common
{
    public class IpAdressAndPort
    {
        public static (IPAddress, int, int) GetIpAdressAndPort(WebHostBuilderContext context)
        {
            IPAddress ipAddr = null;
            int httpPort = 0;
            int httpsPort = 0;
            try
            {

                if (context.Configuration is ConfigurationManager configurationManager)
                {
                    foreach (var configurationSource in configurationManager.Sources)
                    {
                        if (configurationSource is CommandLineConfigurationSource commandLineConfigurationSource)
                        {
                            // At least three arguments are needed. With only an IP and one port,
                            // the search stops and all defaults apply.
                            if (commandLineConfigurationSource.Args.Count() <= 2)
                            {
                                break;
                            }
                            var args = commandLineConfigurationSource.Args.ToArray();
                            ipAddr = IPAddress.Parse(args[0]);
                            int.TryParse(args[1], out httpPort);
                            int.TryParse(args[2], out httpsPort);
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                ipAddr = null;
                httpPort = 0;
                httpsPort = 0;
            }
            if (ipAddr == null)
            {
                ipAddr = CommonUtil.GetLocalIPAddress();
            }
            if (httpPort == 0)
            {
                httpPort = 80;
            }
            if (httpsPort == 0)
            {
                httpsPort = 443;
            }
            _httpsPort = httpsPort;
            return (ipAddr, httpPort, httpsPort);
        }
        /// <summary>
        /// Set only by GetIpAdressAndPort; it is 0 until that runs.
        /// </summary>
        private static int _httpsPort;
        public static int HttpsPort
        {
            get { return _httpsPort; }
        }
    }
}
