/*
 * Configures logging, builds a generic host with the runtime's services, saves its service
 * provider in a static field, then hands the host to a platform-specific runner. The log level is
 * read from application configuration and applied to a shared level switch before the logger is
 * built. The logger writes to a file, the console and a LoggerManager sink, and that same
 * LoggerManager object is later registered in the container.
 */
using ZENSATIA.Common;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Runtime;
using Runtime.API;
using Serilog;
using Serilog.Events;
using System.Runtime.InteropServices;


public static class Program
{
    /// <summary>
    /// Chosen once, at type initialization; on any OS other than Windows or Linux the throw fails
    /// the first use of Program.
    /// </summary>
    public static string LogPath =
    OperatingSystem.IsWindows() ? AppPaths.ApplicationCachePath :
    OperatingSystem.IsLinux() ? AppDataPaths.LocalDataPath :
    throw new PlatformNotSupportedException();

    public static string LogFilePath = Path.Combine(LogPath, "tina-service.log");

    public static int Main(string[] args) => Start2(args);

    private static int Start2(string[] args)
    {
        var loglevel = AppConfiguration.GetInstance().GetStringSetting(
            ObfuscatedStrings.GetString(1865678534),
            ObfuscatedStrings.GetString(1865678551));

        // Setting the switch before the logger is built means the console sink, opened at Verbose,
        // is effectively limited by this configured level.
        LoggerUtils.LoggingLevelSwitch.MinimumLevel = LoggerUtils.ConvertLogLevel(loglevel);

        // The console sink uses Verbose, so the switch set above decides which events reach the
        // console. The sinks registered later (log streams) are reached through the logger manager.
        var loggerManager = new LoggerManager();
        Log.Logger = LoggerUtils.CreateLoggerConfiguration(LogFilePath)
            .WriteTo.Console(outputTemplate: Res.Logger,
            restrictedToMinimumLevel: LogEventLevel.Verbose).WriteTo.Sink(loggerManager).CreateLogger();

        var builder = Host.CreateDefaultBuilder(args)
            .UseContentRoot(AppContext.BaseDirectory);


        builder.UseSerilog(Log.Logger);

        if (OperatingSystem.IsWindows())
            builder.UseWindowsService();
        else
            builder.UseConsoleLifetime();

        builder.ConfigureServices((context, services) =>
        {
            services.AddSingleton<IServiceHost, RuntimeEnvironment>();
            // The existing Instance is registered, so container consumers and direct users of
            // SecurityConfigurationRepository.Instance share one object; the read-only interface
            // below resolves to it as well.
            services.AddSingleton<ISecurityConfigurationRepository>(SecurityConfigurationRepository.Instance);


            // регистрируем IReadOnlySecurityConfigurationRepository через реальную реализацию
            services.AddSingleton<IReadOnlySecurityConfigurationRepository>(sp => sp.GetRequiredService<ISecurityConfigurationRepository>());

            services.AddSingleton<AgentController>();
            services.AddSingleton<RuntimeHostService>();


            // ✅ Буфер событий
            services.AddSingleton<IBufferedSink, Runtime.BufferedSink>();


            // Регистрируем LoggerManager как singleton
            services.AddSingleton<ILoggerManager>(loggerManager);



            services.AddSingleton<IDataSource, AssistanceSession>();

             // ✅ Регистрируем все слой ядра --------



             services.AddCoreServices();


             services.AddHostedServices();


        });

        var host = builder.Build();


        // ✅ Создаём и регистрируем ServiceProvider
        var provider = host.Services;

        // Stored before the platform runner starts, so code running inside the host can read
        // Program.ServiceProvider.
        InitializeServiceProvider(provider);


        // Linux supplies its own exit code, while the Windows path reaches the final return and
        // exits with 0.
        if (OperatingSystem.IsLinux())
            return ProgramLinux.Run(args, host);
        else if (OperatingSystem.IsWindows())
            ProgramWin32.Run(host);
        else
            throw new PlatformNotSupportedException();
        return 0;

    }

    private static IServiceProvider ? _serviceProvider;

    public static IServiceProvider ServiceProvider
    {
        get
        {
            // Null until InitializeServiceProvider runs in Start2.
            return _serviceProvider;
        }
    }


    static void InitializeServiceProvider(IServiceProvider provider)
    {
        _serviceProvider = provider;
    }
}
