// Stand-in for the game's server side: login HTTP and CDN on 127.0.0.1:8600, the game server on 8601.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class StandInServer
{
    static WebApplication app;
    static readonly object gate = new object();

    /// <summary>
    /// Starts once; later calls do nothing.
    /// </summary>
    public static void Start()
    {
        lock (gate)
        {
            if (app != null) return;
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls("http://127.0.0.1:8600");
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            WebApplication web = builder.Build();
            string cdn = Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "cdn")).FullName;
            web.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(cdn), RequestPath = "/cdn", ServeUnknownFileTypes = true });
            LoginServer.Map(web);
            web.StartAsync().GetAwaiter().GetResult();
            app = web;
            GameServer.Start(8601);
        }
    }

    /// <summary>
    /// Blocks until the process is told to stop (SIGTERM, Ctrl+C), which the host turns into a shutdown.
    /// </summary>
    public static void WaitForShutdown()
    {
        app.WaitForShutdown();
    }
}
