// Stand-in for the sports API server the app calls: runs it from the command line until killed.
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;

namespace SportsServer
{
    public static class Program
    {
        /// <summary>Usage: SportsServer [--urls http://127.0.0.1:5080] [dataFile]</summary>
        public static void Main(string[] args)
        {
            string url = "http://127.0.0.1:5080", dataFile = null;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length)
                {
                    url = args[++i];
                }
                else if (args[i].StartsWith("--urls="))
                {
                    url = args[i]["--urls=".Length..];
                }
                else
                {
                    dataFile = args[i];
                }
            }
            var app = SportsApi.Start(dataFile, url);
            Console.WriteLine(SportsApi.BaseUrl(app));
            app.WaitForShutdown();
        }
    }
}
