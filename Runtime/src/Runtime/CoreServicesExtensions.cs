using Microsoft.Extensions.DependencyInjection;
using Runtime.Certificates;
using Runtime.CoreOperationProcessors;
using Runtime.CoreOperations;
using Runtime.CoreOperations.InProcessCore;
using Runtime.CoreOperations.InProcessCore.Processors;
using Runtime.FileExplorer;
using Runtime.FileExplorer.DeleteFile;
using Runtime.FileExplorer.ExecuteProgram;
using Runtime.FileExplorer.ReceiveFiles;
using Runtime.FileExplorer.RenameFile;
using Runtime.FileExplorer.SendFiles;

namespace Runtime;

public static class CoreServicesExtensions
{
    /// <summary>
    /// Registers the in-process core: the channel, the server reading it and its processors, the
    /// client serving every ICore* interface, the certificate path Kestrel takes its certificate
    /// from, and the services built on the core.
    /// </summary>
    public static IServiceCollection AddCoreServices(this IServiceCollection services)
    {
        services.AddSingleton<InProcessCoreChannel>();
        services.AddSingleton<IInProcessCoreRequestSender>(sp => sp.GetRequiredService<InProcessCoreChannel>());
        services.AddSingleton<IInProcessCoreRequestReceiver>(sp => sp.GetRequiredService<InProcessCoreChannel>());
        services.AddSingleton<InProcessCoreServer>();
        // The server reads the channel from its constructor on; building it with the client means
        // no request is ever sent with nobody reading.
        services.AddSingleton(sp =>
        {
            sp.GetRequiredService<InProcessCoreServer>();
            return ActivatorUtilities.CreateInstance<InProcessCoreClient>(sp);
        });
        services.AddSingleton<IInProcessCoreClient>(sp => sp.GetRequiredService<InProcessCoreClient>());
        services.AddSingleton<ICoreCertificateGenerator>(sp => sp.GetRequiredService<InProcessCoreClient>());
        services.AddSingleton<ICoreRemoteDesktop>(sp => sp.GetRequiredService<InProcessCoreClient>());
        services.AddSingleton<ICoreProcesses>(sp => sp.GetRequiredService<InProcessCoreClient>());
        services.AddSingleton<ICoreFileTransfer>(sp => sp.GetRequiredService<InProcessCoreClient>());
        services.AddSingleton<ICoreRestartRuntime>(sp => sp.GetRequiredService<InProcessCoreClient>());
        services.AddSingleton<ICoreSECLauncher>(sp => sp.GetRequiredService<InProcessCoreClient>());
        services.AddSingleton<ICoreRebootSystem>(sp => sp.GetRequiredService<InProcessCoreClient>());
        services.AddSingleton<ICoreNetworkDriverLauncher, MockCoreNetworkDriverLauncher>();

        services.AddSingleton<KillProcessProcessor>();
        services.AddSingleton<GenerateLocalhostCertificateProcessor>();
        services.AddSingleton<GenerateLocalConnectionCertificateProcessor>();
        services.AddSingleton<FileTransferProcessor>();
        services.AddSingleton<GetFolderInformationProcessor>();
        services.AddSingleton<GetFileInformationProcessor>();
        services.AddSingleton<RenameFileProcessor>();
        services.AddSingleton<DeleteFileProcessor>();
        services.AddSingleton<CreateFolderProcessor>();
        services.AddSingleton<CheckFileExistenceProcessor>();
        services.AddSingleton<CanCreateFileProcessor>();
        services.AddSingleton<SetFileInformationProcessor>();
        services.AddSingleton<GetSystemTemporaryDirectoryProcessor>();
        services.AddSingleton<ExecuteProgramProcessor>();
        services.AddSingleton<ExecuteCADProcessor>();
        services.AddSingleton<StartRemoteDesktopProcessor>();
        services.AddSingleton<StopRemoteDesktopProcessor>();
        services.AddSingleton<ScheduleRestartProcessor>();
        services.AddSingleton<StartSECServiceProcessor>();
        services.AddSingleton<RebootSystemRequestProcessor>();

        if (OperatingSystem.IsLinux())
            services.AddSingleton<IFileSystemHelperStrategyFactory, LinuxFileSystemHelperStrategyFactory>();
        else
            services.AddSingleton<IFileSystemHelperStrategyFactory>(new FileTransferStrategyFactory(new FileTransferInfo(false)));
        services.AddSingleton<ISendFilesInformationProvider, SendFilesInformationProvider>();
        services.AddSingleton<IReceiveFilesPerformer, ReceiveFilesPerformer>();
        services.AddSingleton<IRenameFilePerformer, RenameFilePerformer>();
        services.AddSingleton<IDeleteFilePerformer, DeleteFilePerformer>();
        services.AddSingleton<IProgramExecutorFactory, ProgramExecutorFactory>();
        services.AddSingleton<IOptixFilePermissionsFixerFactory, OptixFilePermissionsFixerFactory>();

        services.AddSingleton<ICertificatePersistenceStrategyFactory, CertificatePersistenceStrategyFactory>();
        services.AddSingleton<ICertificateGenerator, CertificateGenerator>();
        services.AddSingleton<ICertificateProvider>(sp => new StoredCertificateProvider(
            sp.GetRequiredService<ICertificatePersistenceStrategyFactory>().MakeLocalhostCertificatePersistenceStrategy()));
        services.AddSingleton<IKeyStore>(sp => new CertificateInstaller(new LocalConnectionCertificateSource(
            sp.GetRequiredService<ICoreCertificateGenerator>(),
            new StoredCertificateProvider(sp.GetRequiredService<ICertificatePersistenceStrategyFactory>()
                .MakeLocalConnectionCertificatePersistenceStrategy()))));

        services.AddSingleton(_ => PlatformServiceFactory.CreatePlatformService());
        services.AddSingleton(_ => FindIPStrategyFactory.CreateFindIPStrategy());
        services.AddSingleton<IpSupervisor>();
        services.AddSingleton<ISupervisorsIP>(sp => sp.GetRequiredService<IpSupervisor>());
        services.AddSingleton<IRemoteDesktopManager, RemoteDesktopManager>();
        // A supervisor's file explorer and remote control on the core; it joins the agent at start.
        services.AddSingleton<InteractiveFileExplorer>();
        services.AddHostedService(sp => sp.GetRequiredService<InteractiveFileExplorer>());
        return services;
    }
}
