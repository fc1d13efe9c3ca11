using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Text;
using Runtime;
using Serilog;

internal sealed class IpSupervisor : Runtime.ISupervisorsIP
{
    #region Fields
    private readonly AgentController agentController;
    private readonly IServiceHost serviceHost;
    private readonly IFindIPStrategy findIpStrategy;
    private readonly string[] reservedAddresses;
    private readonly string[] reservedDetails;
    private readonly IpAddressAllocator allocator;

    private HostEntry ipRange;
    private InterfaceCache interfaceCache;
    private LicenseState primaryAdapter;

    private int pendingProbes;
    private bool isUpdating;
    private bool refreshRequested;
    private int lastProbeTick;
    private int lastCheckTick;
    private bool linuxStateDetected;
    private bool linuxStateLogged;
    private bool loggedLinuxState;

    private volatile Callback changedHandlers;
    private readonly object stateLock = new object();
    private readonly object updateLock = new object();
    private readonly object probeLock = new object();

    private readonly int probeInterval = 180000;
    private List<LicenseState> adapters = new List<LicenseState>();
    private List<NetworkAdapterInfo> interfaces = new List<NetworkAdapterInfo>();
    #endregion Fields
    #region Lifecycle

    /// <summary>
    /// Класс для управления информации о IP-адресах компьютера и их состоянии.
    /// </summary>
    /// <param name="controller">Объект, обеспечивающий связь с модулем синхронизиции на сервере компании.</param>
    /// <param name="strategy">Интерфейс, представляющий стратегию получения IP-адреса из строки.</param>
    /// <param name="host">Объект, обеспечивающий связь с конфигурацией сервиса.</param>
    public IpSupervisor(AgentController controller, IFindIPStrategy strategy, IServiceHost host)
    {
        agentController = controller;
        findIpStrategy = strategy;
        serviceHost = host;
        interfaceCache = new InterfaceCache();
        reservedAddresses = new string[16];
        reservedDetails = new string[16];
        lastCheckTick = EnvironmentHelper.GetTickCountOneDayAgo();
        lastProbeTick = EnvironmentHelper.GetTickCountOneDayAgo();
        allocator = new IpAddressAllocator(interfaceCache, reservedAddresses, reservedDetails, new FreeIpChecker(), this, strategy);
    }

    #endregion Lifecycle
    #region Properties

    /// <summary>
    /// Добавляет обработчик изменения зарезервированных IP-адресов.
    /// </summary>
    public void AddChangedHandler(Callback handler)
    {
        Callback current = changedHandlers;
        Callback original;
        do
        {
            original = current;
            Callback combined = (Callback)Delegate.Combine(original, handler);
            current = Interlocked.CompareExchange(ref changedHandlers, combined, original);
        } while (!ReferenceEquals(current, original));
    }

    /// <summary>
    /// Удаляет обработчик изменения зарезервированных IP-адресов.
    /// </summary>
    public void RemoveChangedHandler(Callback handler)
    {
        Callback current = changedHandlers;
        Callback original;
        do
        {
            original = current;
            Callback remaining = (Callback)Delegate.Remove(original, handler);
            current = Interlocked.CompareExchange(ref changedHandlers, remaining, original);
        } while (!ReferenceEquals(current, original));
    }

    /// <summary>
    /// Возвращает доступные IP-адреса компьютера
    /// </summary>
    public string[] GetAddressTexts()
    {
        string[] result = null;
        lock (stateLock)
            result = interfaceCache.GetAddressTexts().ToArray();
        return result;
    }

    public IReadOnlyDictionary<string, IReadOnlyList<CompositeKey>> GetConnectionMap()
    {
        IReadOnlyDictionary<string, IReadOnlyList<CompositeKey>> result = null;
        lock (stateLock)
            result = interfaceCache.GetInactiveGroups();
        return result;
    }

    public string[] GetInterfaceNames()
    {
        string[] result = null;
        lock (stateLock)
            result = interfaceCache.GetRawAddressTexts().ToArray();
        return result;
    }

    public IReadOnlyDictionary<string, IReadOnlyList<CompositeKey>> GetPendingConnections()
    {
        IReadOnlyDictionary<string, IReadOnlyList<CompositeKey>> result = null;
        lock (stateLock)
            result = interfaceCache.GetActiveGroups();
        return result;
    }

    public uint[] GetIpNumbers()
    {
        uint[] result = null;
        lock (stateLock)
            result = interfaceCache.GetAddressIds().ToArray();
        return result;
    }

    public HostEntry GetIpRange()
    {
        object lockObject = stateLock;
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(lockObject, ref lockTaken);
            return ipRange;
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }
    }

    /// <summary>
    /// Возвращает информацию о NIC`ах.
    /// </summary>
    /// <returns>
    /// Список объектов, содержащих информацию о NIC`ах.
    /// </returns>
    public List<LicenseState> GetAdapters()
    {
        object lockObject = stateLock;
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(lockObject, ref lockTaken);
            return adapters;
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }
    }

    /// <summary>
    /// Возвращает информацию о текущем NIC.
    /// </summary>
    /// <returns>
    /// Объней типа <see cref="LicenseState"/>
    /// </returns>
    public LicenseState GetPrimaryAdapter()
    {
        object lockObject = stateLock;
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(lockObject, ref lockTaken);
            return primaryAdapter;
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }
    }

    public List<NetworkAdapterInfo> GetInterfaceInfos()
    {
        object lockObject = stateLock;
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(lockObject, ref lockTaken);
            return interfaces;
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }
    }
   

    /// <summary>
    /// Запрашивает обновление при следующей проверке, независимо от того, прошло 15 секунд или нет.
    /// При следующем обновлении будут обновлены и IP-адреса.
    /// </summary>
    public void RequestRefresh()
    {
        refreshRequested = true;
        return;
    }                                                              

    /// <summary>
    /// Возвращает события об обновлениях IP.
    /// </summary>
    /// <param name="addressesChanged">
    /// Было ли обновление IP-адресов.
    /// </param>
    /// <param name="adaptersChanged">
    /// Изменился ли набор адаптеров.
    /// </param>
    /// <param name="interfacesChanged">
    /// Изменился ли список интерфейсов.
    /// </param>
    public void CheckAndRefresh(out bool addressesChanged, out bool adaptersChanged, out bool interfacesChanged)
    {
        if (EnvironmentHelper.GetTickCount() - lastCheckTick > 15000 || refreshRequested)
        {
            bool forced = refreshRequested;
            refreshRequested = false;
            lastCheckTick = EnvironmentHelper.GetTickCount();
            RefreshState(out addressesChanged, out adaptersChanged, out interfacesChanged);
            QueueProbes(forced || addressesChanged);
            if (serviceHost.IsUbiquityRouter == true)
            {
                LogLinuxState();
            }                
        }
        else
        {
            addressesChanged = false;
            adaptersChanged = false;
            interfacesChanged = false;
        }
    }

    /// <summary>
    /// Возвращает, есть ли зарезервированные IP-адреса.
    /// </summary>
    public bool HasAssignedAddresses()
    {
        object lockObject = stateLock;
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(lockObject, ref lockTaken);
            if (interfaceCache.GetAddressKeys().All(p => p.StartsWith(ObfuscatedStrings.GetString(1865631090))))
            {
                return true;
            }

            for (int index = 0; index < interfaceCache.GetAddressKeys().Count; index++)
            {
                if (!string.IsNullOrEmpty(reservedAddresses[index]))
                {
                    return true;
                }
            }
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }
        return false;
    }

    /// <summary>
    /// Возвращает, присутствуют и зарезервированы ли ip адреса.
    /// </summary>
    public bool TryBuildAddressList(byte[] hardwareAddress, out string addresses, out string details, out ValidationResult2 result)
    {
        addresses = string.Empty;
        details = string.Empty;
        if (SettingsStore.Instance().IsFlagEnabled())
        {
            TryAllocateFromSettings(hardwareAddress, out addresses, out details);
            if (string.IsNullOrEmpty(addresses))
            {
                result = ValidationResult2.Invalid;
                return false;
            }
            result = ValidationResult2.Valid;
            return true;
        }
        int index, attempts;
        object lockObject = stateLock;
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(lockObject, ref lockTaken);
            if (interfaceCache.GetAddressKeys().Count == 0)
            {
                result = ValidationResult2.Invalid;
                return false;
            }
            if (interfaceCache.GetAddressKeys().All(p => p.StartsWith(ObfuscatedStrings.GetString(1865631090)))) { 
                result = ValidationResult2.Bypassed;
                return true;
            }
            for (index = 0; index < interfaceCache.GetAddressKeys().Count; index++)
            {
                if (!string.IsNullOrEmpty(reservedAddresses[index]))
                {
                    attempts = 0;
                    while (IsIPInUse(IpAddressUtils.ToIPv4Value(reservedAddresses[index]), hardwareAddress))
                    {
                        if (!allocator.TryAllocate(index, hardwareAddress))
                        {
                            result = ValidationResult2.Invalid;
                            return false;
                        }
                        attempts++;
                        //Если перебор массива во избежание массированного хождения по кругу.
                        if (attempts == 30)
                        {
                            Serilog.Log.Logger.Error(ObfuscatedStrings.GetString(1865631172));
                            result = ValidationResult2.Invalid;
                            return false;
                        }
                    }
                    if (addresses.Length > 0)
                    {
                        addresses += ObfuscatedStrings.GetString(1865676117);
                        details += ObfuscatedStrings.GetString(1865676117);
                    }
                    addresses += reservedAddresses[index];
                    details += reservedDetails[index];

                }
            }
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        result = addresses == null || string.IsNullOrEmpty(addresses.Trim()) ? ValidationResult2.Invalid : ValidationResult2.Valid;
        return result != ValidationResult2.Invalid;
    }
    #endregion Methods
    #region Private
    /// <summary>
    /// Запускает обновление зарезервированных IP-адресов.
    /// </summary>
    public void QueueProbes(bool force)
    {
        IReadOnlyList<string> keys;
        object lockObject = updateLock;
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(lockObject, ref lockTaken);
            if (isUpdating)
                return;
            isUpdating = true;
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }
        if (interfaceCache.GetAddressKeys().Count == 0)
        {
            lock (updateLock)
                isUpdating = false;
            return;
        }
        if (!force && HasAssignedAddresses() && EnvironmentHelper.GetTickCount() - lastProbeTick < probeInterval)
        {
            lock (updateLock)
                isUpdating = false;
            return;
        }
        keys = interfaceCache.GetAddressKeys();
        lastProbeTick = EnvironmentHelper.GetTickCount();
        pendingProbes = keys.Count;
        if (keys.Count > 0)
        {
            for (int index = 0; index < keys.Count; index++)
            {
                if (!keys[index].StartsWith(ObfuscatedStrings.GetString(1865631090)))
                {
                    ThreadPool.QueueUserWorkItem(ProbeAddress, index);
                }
                else
                    OnProbeCompleted(false);
            }
        }
    }

    private void TryAllocateFromSettings(byte[] hardwareAddress, out string addresses, out string details)
    {
        addresses = string.Empty;
        details = string.Empty;
        uint value;
        int index;
        List<string> candidates;
        string[] parts;
        List<SettingsStore.Entry> entries = SettingsStore.Instance().GetEntries();
        candidates = new List<string>();
        foreach (SettingsStore.Entry entry in entries)
        {
            uint last = IpAddressUtils.ToIPv4Value(entry.Location);
            uint first = IpAddressUtils.ToIPv4Value(entry.Label);
            for (value = first; value <= last; value++)
            {
                string address = IpAddressUtils.ToDottedString(value);
                if (!IsIPInUse(value, hardwareAddress))
                {
                    candidates.Add(string.Format(ObfuscatedStrings.GetString(1865631124), address, entry.Token));
                    break;
                }
            }
        }
        for (index = 0; index < candidates.Count; index++)
        {
            if (index > 0)
            {
                addresses += ObfuscatedStrings.GetString(1865676117);
                details += ObfuscatedStrings.GetString(1865676117);
            }
            parts = candidates[index].Split(';');
            addresses += parts[0];
            details += parts[1];
        }
    }

    /// <summary>
    /// Обновляет информацию о IP-адресах.
    /// </summary>
    private void RefreshState(out bool addressesChanged, out bool adaptersChanged, out bool interfacesChanged)
    {
        object lockObject = updateLock;
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(lockObject, ref lockTaken);
            if (isUpdating)
            {
                addressesChanged = false;
                adaptersChanged = false;
                interfacesChanged = false;

                return;
            }

            isUpdating = true;
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        ApplyState(CollectState(), out addressesChanged, out adaptersChanged, out interfacesChanged);

        lock (updateLock)
            isUpdating = false;
    }

    /// <summary>
    /// Возвращает информацию об используемых адаптерах.
    /// </summary>
    /// <returns>
    /// Данные с информацией.
    /// </returns>
    private IpSupervisor.SupervisorState CollectState()
    {
        LicenseState adapter;
        List<NetworkAdapterInfo> platformInterfaces = NetworkInterfaces.GetPlatformInterfaces();
        bool primaryFound, fallbackFound;
        List<LicenseState> allowedAdapters;
        LicenseState primary;
        HostEntry host;
        bool hostResolved;
        InterfaceCache pool = InterfaceCache.Build(platformInterfaces);
        List<string> allowedIds = ConnectionSettings3.GetInstance().GetPathList();
        allowedAdapters = new List<LicenseState>();
        primaryFound = false;
        primary = null;
        fallbackFound = false;
        LicenseState fallback = null;
        linuxStateDetected = false;
        host = new HostEntry(FailoverConnection.transport, FailoverConnection.proxyHost, (uint)FailoverConnection.proxyPort);
        hostResolved = false;
        foreach (NetworkAdapterInfo info in platformInterfaces)
        {
            adapter = CreateLicenseState(info, findIpStrategy);
            if (!hostResolved)
                hostResolved = host.TryRefresh(info, findIpStrategy);
            AddAllowedAdapter(adapter, allowedIds, allowedAdapters);
            if (!primaryFound)
                primaryFound = TrySelectPrimary(adapter, ref primary, ref host);
            if (OperatingSystem.IsLinux())
            {
                if (!linuxStateDetected && IsLinuxSpecific(adapter))
                    linuxStateDetected = true;
                if (!fallbackFound)
                    fallbackFound = TrySelectLinuxFallback(adapter, ref fallback);
            }
        }
        if (OperatingSystem.IsLinux() && !primaryFound && fallbackFound)
            primary = fallback;
        return new SupervisorState(pool, host, primary, allowedAdapters, platformInterfaces);
    }

    private static LicenseState CreateLicenseState(NetworkAdapterInfo info, IFindIPStrategy strategy)
    {
        LicenseState state = new LicenseState();
        state.Info = info;
        state.LookupAll(strategy);
        return state;
    }

    private void AddAllowedAdapter(LicenseState adapter, List<string> allowedIds, List<LicenseState> allowedAdapters)
    {
        if (!allowedIds.Contains(NetworkInterfaces.GetInterfaceId(adapter.Info)))
            return;
        if (adapter.Info.GatewayAddresses.Count > 0)
            return;
        allowedAdapters.Add(adapter);
    }

    /// <summary>
    /// Выбирает адаптер основным, если он подходит.
    /// </summary>
    /// <returns>
    /// true, если адаптер выбран.
    /// </returns>
    private bool TrySelectPrimary(LicenseState adapter, ref LicenseState primary, ref HostEntry host)
    {
        if (adapter.IsSupported() || !adapter.HasValidLicense() || !adapter.AnyValidEntry() && host.ResolvedHost != NetworkInterfaces.GetInterfaceId(adapter.Info))
        {
            return false;
        }
        primary = adapter;
        return true;
    }

    /// <summary>
    /// Проверяет, соответствует ли адаптер особому случаю для Linux.
    /// </summary>
    /// <returns>
    /// true, если соответствует.
    /// </returns>
    [SupportedOSPlatform("linux")]
    private static bool IsLinuxSpecific(LicenseState adapter)
    {
        if (NetworkInterfaces.GetInterfaceId(adapter.Info) == PlatformPaths.StatusPath || NetworkInterfaces.GetInterfaceId(adapter.Info) == PlatformPaths.CpuInfoPath)
            return adapter.HasValidLicense();
        return NetworkInterfaces.GetInterfaceId(adapter.Info) == PlatformPaths.MemInfoPath && adapter.HasValidLicense() && adapter.AnyValidEntry();
    }

    /// <summary>
    /// Выбирает запасной адаптер для Linux, если он подходит.
    /// </summary>
    /// <returns>
    /// true, если адаптер выбран.
    /// </returns>
    private static bool TrySelectLinuxFallback(LicenseState adapter, ref LicenseState fallback)
    {
        if (!adapter.IsSupported() || !adapter.HasValidLicense())
        {
            return false;
        }
        fallback = adapter;
        return true;
    }

    /// <summary>
    /// Обновляет информацию о IP-адресах.
    /// </summary>
    private void ApplyState(IpSupervisor.SupervisorState state, out bool addressesChanged, out bool adaptersChanged, out bool interfacesChanged)
    {
        bool primaryChanged = default;
        addressesChanged = false;
        adaptersChanged = false;
        interfacesChanged = false;
        int index;
        object lockObject = stateLock;
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(lockObject, ref lockTaken);
            addressesChanged = !state.GetPool().Equals(interfaceCache);
            if (addressesChanged)
                interfaceCache.CopyFrom(state.GetPool());
            if (primaryAdapter == null && state.GetPrimary() != null || primaryAdapter != null && state.GetPrimary() == null || primaryAdapter != null && state.GetPrimary() != null && !state.GetPrimary().Equals(primaryAdapter))
                primaryChanged = true;
            if (primaryChanged)
                primaryAdapter = state.GetPrimary();
            adaptersChanged = primaryChanged || state.GetAdapters().Count != adapters.Count || ListsDiffer<LicenseState>(state.GetAdapters(), adapters);
            if (adaptersChanged)
                adapters = state.GetAdapters();
            bool rangeChanged = state.GetIpRange() != ipRange;
            if (rangeChanged)
            {
                ipRange = state.GetIpRange();
                adaptersChanged = true;
            }
            if (interfaces.Count != state.GetInterfaces().Count)
                interfacesChanged = true;
            else
            {
                for (index = 0; index < state.GetInterfaces().Count && !interfacesChanged; index++)
                {
                    string name = NetworkInterfaces.GetInterfaceId(interfaces[index]);
                    NetworkAdapterInfo found = state.GetInterfaces().Find(p => NetworkInterfaces.GetInterfaceId(p).Equals(name));
                    if (found.Name != null)
                        interfacesChanged = !found.Equals(interfaces[index]);
                    else
                        interfacesChanged = true;
                }
            }
            if (interfacesChanged == true)
                interfaces = state.GetInterfaces();
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }
    }

    private static bool ListsDiffer<T>(List<T> first, List<T> second)
    {
        if (first.Count != second.Count)
            return true;
        for (int index = 0; index < first.Count; index++)
        {
            if (!first[index].Equals(second[index]))
                return true;
            else
                continue;
        }
        return false;
    }

    /// <summary>
    /// Обрабатывает завершение проверки IP-адреса.
    /// </summary>
    /// <param name="changed">Изменился ли зарезервированный IP-адрес.</param>
    private void OnProbeCompleted(bool changed)
    {
        object lockObject = probeLock;
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(lockObject, ref lockTaken);
            pendingProbes--;
            if (pendingProbes == 0)
            {
                lock (updateLock)
                    isUpdating = false;

                if (changed)
                {
                    Callback handlers = changedHandlers;
                    if (handlers == null)
                        return;
                    handlers();
                }
            }
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }
    }

    /// <summary>
    /// Проверяет существует ли машина с указанным IP-адресом.
    /// </summary>
    /// <param name="state">Представляет информацию о состоянии потока.</param>
    private void ProbeAddress(object state)
    {
        bool changed = allocator.TryAllocate((int)state, null);

        OnProbeCompleted(changed);
    }

    /// <summary>
    /// Если данный IP-адрес уже существует в локальной сети среди хостов.
    /// </summary>
    /// <param name="address">Номер IP-адреса в виде числа.</param>
    /// <param name="mac">Запрашиваемый MAC-адрес.</param>
    /// <returns>
    /// Если IP-адрес свободен, то false, в противном случае - true.
    /// </returns>
    public bool IsIPInUse(uint address, byte[] mac = null)
    {
        lock (agentController.Sessions)
            return agentController.Sessions.Values.Any(p => p.ackIds != null && p.ackIds.Any(q => q == address) || mac != null && p.GetPayload() != null && p.GetPayload().SequenceEqual(mac) && p.sequenceIds != null && p.sequenceIds.Any(q => q == address));
    }

    /// <summary>
    /// Выводит в лог изменение состояния и обновляет настройку прокси.
    /// </summary>
    [SupportedOSPlatform("linux")]
    private void LogLinuxState()
    {
        if (linuxStateLogged && loggedLinuxState == linuxStateDetected)
            return;
        Log.Logger.Information(ObfuscatedStrings.GetString(1865631334) + linuxStateDetected);
        linuxStateLogged = true;
        loggedLinuxState = linuxStateDetected;
        TcpConnection.DisableProxy = !linuxStateDetected;
    }     
    #endregion Private

    #region Nested Types

    /// <summary>
    /// Класс, представляющий O информацию об используемых адаптерах.
    /// </summary>
    private sealed class SupervisorState : IEquatable<SupervisorState>
    {
        private InterfaceCache pool;
        private HostEntry ipRange;
        private LicenseState primary;
        private List<LicenseState> adapters;
        private List<NetworkAdapterInfo> interfaces;

        public SupervisorState(InterfaceCache pool, HostEntry ipRange, LicenseState primary, List<LicenseState> adapters, List<NetworkAdapterInfo> interfaces)
        {
            this.pool = pool;
            this.ipRange = ipRange;
            this.primary = primary;
            this.adapters = adapters;
            this.interfaces = interfaces;
        }

        protected SupervisorState(SupervisorState original)
        {
            pool = original.pool;
            ipRange = original.ipRange;
            primary = original.primary;
            adapters = original.adapters;
            interfaces = original.interfaces;
        }

        protected Type StateType
        {
            get
            {
                return typeof(SupervisorState);
            }
        }

        public InterfaceCache GetPool()
        {
            return pool;
        }

        public void SetPool(InterfaceCache value)
        {
            pool = value;
            return;
        }

        public HostEntry GetIpRange()
        {
            return ipRange;
        }

        public void SetIpRange(HostEntry value)
        {
            ipRange = value;
            return;
        }

        public LicenseState GetPrimary()
        {
            return primary;
        }

        public void SetPrimary(LicenseState value)
        {
            primary = value;
            return;
        }

        public List<LicenseState> GetAdapters()
        {
            return adapters;
        }

        public void SetAdapters(List<LicenseState> value)
        {
            adapters = value;
            return;
        }

        public List<NetworkAdapterInfo> GetInterfaces()
        {
            return interfaces;
        }

        public void SetInterfaces(List<NetworkAdapterInfo> value)
        {
            interfaces = value;
            return;
        }

        public override string ToString()
        {
            System.Text.StringBuilder builder = new StringBuilder(ObfuscatedStrings.GetString(1865631043));
            builder.Append(ObfuscatedStrings.GetString(1865655883));
            if (AppendMembers(builder))
                builder.Append(' ');
            builder.Append('}');
            return builder.ToString();
        }

        protected bool AppendMembers(StringBuilder builder)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append(ObfuscatedStrings.GetString(1865631063));
            builder.Append((object)GetPool());
            builder.Append(ObfuscatedStrings.GetString(1865631034));
            builder.Append((object)GetIpRange());
            builder.Append(ObfuscatedStrings.GetString(1865630989));
            builder.Append((object)GetPrimary());
            builder.Append(ObfuscatedStrings.GetString(1865630999));
            builder.Append((object)GetAdapters());
            builder.Append(ObfuscatedStrings.GetString(1865631229));
            builder.Append((object)GetInterfaces());
            return true;
        }

        public static bool operator !=(SupervisorState left, SupervisorState right)
        {
            return !(left == right);
        }

        public static bool operator ==(SupervisorState left, SupervisorState right)
        {
            if ((object)left == (object)right)
                return true;
            if ((object)left == null)
                return false;
            return left.Equals(right);
        }

        public override int GetHashCode()
        {
            return (((((EqualityComparer<Type>.Default.GetHashCode(StateType) * -1521134295 + EqualityComparer<InterfaceCache>.Default.GetHashCode(pool)) * -1521134295) + EqualityComparer<HostEntry>.Default.GetHashCode(ipRange)) * -1521134295 + EqualityComparer<LicenseState>.Default.GetHashCode(primary)) * -1521134295 + EqualityComparer<List<LicenseState>>.Default.GetHashCode(adapters)) * -1521134295 + EqualityComparer<List<NetworkAdapterInfo>>.Default.GetHashCode(interfaces);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as SupervisorState);
        }

        public bool Equals(SupervisorState other)
        {
            if ((object)this == (object)other)
                return true;
            if ((object)other == null)
                return false;
            if (StateType == other.StateType && EqualityComparer<InterfaceCache>.Default.Equals(pool, other.pool) && EqualityComparer<HostEntry>.Default.Equals(ipRange, other.ipRange) && EqualityComparer<LicenseState>.Default.Equals(primary, other.primary) && EqualityComparer<List<LicenseState>>.Default.Equals(adapters, other.adapters) && EqualityComparer<List<NetworkAdapterInfo>>.Default.Equals(interfaces, other.interfaces))
                return true;
            return false;
        }

        public SupervisorState Clone()
        {
            SupervisorState copy = new SupervisorState(this);
            return copy;
        }

        public void Deconstruct(out InterfaceCache pool, out HostEntry ipRange, out LicenseState primary, out List<LicenseState> adapters, out List<NetworkAdapterInfo> interfaces)
        {
            pool = GetPool();
            ipRange = GetIpRange();
            primary = GetPrimary();
            adapters = GetAdapters();
            interfaces = GetInterfaces();
        }
    }
    #endregion Nested Types
}
