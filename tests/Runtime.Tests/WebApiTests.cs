using System.IO.Compression;
using System.Net;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;
using Runtime.API.Commands;
using Runtime.API.Data;
using Runtime.API.HttpsResults.OutputTransformers;
using Runtime.Internal;
using Xunit;

namespace Runtime.Tests;

/// <summary>
/// The web UI on 5161 as a browser uses it: the service started as its own process (its agent
/// pointed at the access server stand-in), called over TLS with the sign-in cookie.
/// </summary>
[Collection("service")]
public sealed class WebApiTests(WebApiTests.Service service) : IClassFixture<WebApiTests.Service>
{
    public sealed class Service : IDisposable
    {
        internal readonly AccessServerProcess Server = new();
        internal readonly ServiceProcess Process;
        public readonly HttpClient Client = NewClient();

        public Service()
        {
            string directory = ServiceProcess.NewDirectory();
            ServiceProcess.WriteAgentSettings(directory, Server.Port);
            Process = ServiceProcess.Start(directory);
            try { Process.WaitForTls(5161); Server.Expect("AnonymousPassword="); Assert.Equal(HttpStatusCode.OK, SignIn(Client, Password()).Result); }
            catch (Exception) { Dispose(); throw; }
        }

        /// <summary>The sign-in password: the device's anonymous password, as the stand-in last gave it.</summary>
        public string Password() => Regex.Matches(Server.Output, @"(?:AnonymousPassword|Secret)=(\w+)").Last().Groups[1].Value;

        public int Count(string printed) => Regex.Matches(Server.Output, Regex.Escape(printed)).Count;

        /// <summary>Sends a stand-in command and waits until it printed the line once more.</summary>
        public void Send(string command, string printed)
        {
            int before = Count(printed);
            Server.Send(command);
            Until(() => Task.FromResult(Count(printed) > before), printed).Wait();
        }

        public void Dispose() { Client.Dispose(); Process.Dispose(); Server.Dispose(); }
    }

    private static HttpClient NewClient() => new(new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true })
        { BaseAddress = new Uri("https://127.0.0.1:5161/") };

    private static async Task<HttpStatusCode> SignIn(HttpClient client, string password) =>
        (await client.PostAsJsonAsync("AuthenticateByPassword", new { password })).StatusCode;

    private static async Task Until(Func<Task<bool>> condition, string what)
    {
        for (int i = 0; !await condition(); i++) { Assert.True(i < 100, what); await Task.Delay(100); }
    }

    private async Task<(int Status, JsonNode Json)> Call(string method, string path, string body = null, HttpClient client = null)
    {
        var request = new HttpRequestMessage(new HttpMethod(method), path);
        if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
        using var response = await (client ?? service.Client).SendAsync(request);
        string text = await response.Content.ReadAsStringAsync();
        return ((int)response.StatusCode, text.Length > 0 && text[0] == '{' ? JsonNode.Parse(text) : null);
    }

    [Fact]
    public async Task Signs_in_with_the_devices_anonymous_password_only()
    {
        using var client = NewClient();
        Assert.Equal(401, (await Call("GET", "ConnectionConfiguration", client: client)).Status);
        Assert.Equal(HttpStatusCode.Unauthorized, await SignIn(client, "wrong-pw"));
        Assert.Equal(HttpStatusCode.OK, await SignIn(client, service.Password()));
        Assert.Equal(200, (await Call("GET", "ConnectionConfiguration", client: client)).Status);
    }

    [Theory]
    [InlineData("""{"serverConfiguration":{"$type":"Private","serverAddress":"10.1.2.3"},"portConfiguration":{"$type":"Forced","port":443},"proxyConfiguration":{"$type":"SOCKS5","address":"socks.lan","port":1080},"reconnectMode":{"$type":"NeverReconnect"}}""")]
    [InlineData("""{"serverConfiguration":{"$type":"Public"},"portConfiguration":{"$type":"Auto"},"proxyConfiguration":{"$type":"None"},"reconnectMode":{"$type":"ReconnectOnReboot"}}""")]
    public async Task Edits_the_connection_configuration(string edit)
    {
        Assert.Equal(204, (await Call("PATCH", "EditConnectionConfiguration", edit)).Status);
        var read = (await Call("GET", "ConnectionConfiguration")).Json["connectionConfiguration"];
        Assert.True(JsonNode.DeepEquals(JsonNode.Parse(edit), read), read.ToJsonString());
        // A section left out of the patch keeps its stored value.
        Assert.Equal(204, (await Call("PATCH", "EditConnectionConfiguration", """{"portConfiguration":{"$type":"Forced","port":80}}""")).Status);
        read = (await Call("GET", "ConnectionConfiguration")).Json["connectionConfiguration"];
        Assert.Equal(80, (int)read["portConfiguration"]["port"]);
        Assert.True(JsonNode.DeepEquals(JsonNode.Parse(edit)["proxyConfiguration"], read["proxyConfiguration"]));
    }

    [Fact]
    public async Task Enables_and_disables_the_local_connection()
    {
        Assert.Equal(204, (await Call("PATCH", "EditLocalConnectionConfiguration", """{"isEnabled":true,"password":"Abcd1234"}""")).Status);
        Assert.True((bool)(await Call("GET", "LocalConnectionConfiguration")).Json["isEnabled"]);
        Assert.Equal(204, (await Call("PATCH", "EditLocalConnectionConfiguration", """{"isEnabled":false}""")).Status);
        Assert.False((bool)(await Call("GET", "LocalConnectionConfiguration")).Json["isEnabled"]);
    }

    [Theory]
    [InlineData(0, true, new[] { "00-11-22-33-44-55" })]
    [InlineData(1, false, new[] { "001122334466", "AA-BB-CC-DD-EE-FF" })]
    public async Task Edits_internet_sharing(int adapter, bool allowList, string[] macs)
    {
        var ids = (await Call("GET", "InternetSharingConfiguration")).Json["adapters"].AsArray().Select(a => (string)a["id"]).Skip(adapter).Take(1).ToArray();
        string edit = JsonSerializer.Serialize(new { enabledAdapters = ids, useMacAddressAllowList = allowList, allowedMacAddresses = macs });
        Assert.Equal(204, (await Call("PATCH", "EditInternetSharingConfiguration", edit)).Status);
        var read = (await Call("GET", "InternetSharingConfiguration")).Json;
        Assert.Equal(ids, read["adapters"].AsArray().Where(a => (bool)a["isEnabled"]).Select(a => (string)a["id"]));
        Assert.Equal(allowList, (bool)read["useMacAddressAllowList"]);
        Assert.Equal(macs, read["allowedMacAddresses"].AsArray().Select(m => (string)m));
    }

    [Theory]
    [InlineData("""{"isStaticIpPoolEnabled":true,"vpnStaticIpPools":[{"from":"192.168.50.10","to":"192.168.50.20","mask":"255.255.255.0"}]}""")]
    [InlineData("""{"isStaticIpPoolEnabled":false,"vpnStaticIpPools":[{"from":"10.0.0.5","to":"10.0.0.9","mask":"255.255.255.0"},{"from":"10.0.1.5","to":"10.0.1.9","mask":"255.255.255.0"}]}""")]
    public async Task Edits_the_vpn_static_ip_pools(string edit)
    {
        Assert.Equal(204, (await Call("PATCH", "EditVpnConfiguration", edit)).Status);
        var read = (await Call("GET", "VpnConfiguration")).Json;
        Assert.True(JsonNode.DeepEquals(JsonNode.Parse(edit)["vpnStaticIpPools"], read["vpnStaticIpPools"]));
        Assert.Equal((bool)JsonNode.Parse(edit)["isStaticIpPoolEnabled"], (bool)read["isStaticIpPoolEnabled"]);
    }

    [Theory]
    [InlineData("GET", "SecurityConfiguration", null)]
    [InlineData("PATCH", "EditSecurityConfiguration", """{"securityRestrictions":{"fileTransfer":true,"processes":false}}""")]
    public async Task Security_settings_answer_the_codes_error_off_a_panel_host(string method, string path, string body) =>
        Assert.Equal((500, 2), await Code(method, path, body));

    [Theory]
    [InlineData("German")]
    public async Task Sets_the_language(string language)
    {
        Assert.Equal(204, (await Call("PATCH", "EditRuntimeLanguage", JsonSerializer.Serialize(new { language }))).Status);
        Assert.Equal(language, (string)(await Call("GET", "RuntimeLanguage")).Json["language"]);
    }

    [Fact]
    public async Task Reads_the_runtime_info() =>
        Assert.Equal(VersionInfo.VersionText, (string)(await Call("GET", "RuntimeInfo")).Json["version"]);

    [Fact]
    public async Task Downloads_the_runtime_logs_as_a_zip_with_the_services_log()
    {
        using var response = await service.Client.GetAsync("RuntimeLogsQuery");
        Assert.Equal("application/zip", response.Content.Headers.ContentType.MediaType);
        using var zip = new ZipArchive(await response.Content.ReadAsStreamAsync());
        Assert.Contains(zip.Entries, e => new StreamReader(e.Open()).ReadToEnd().Contains("Starting ALDEREL RuntimeService"));
    }

    [Theory]
    [InlineData("CN=Plant CA one")]
    public async Task Imports_a_certificate_authority(string subject)
    {
        using var key = RSA.Create(2048);
        using var ca = new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddDays(1));
        Assert.Equal(200, (await Call("POST", "ImportCertificateAuthority", JsonSerializer.Serialize(new { certificateAuthority = ca.ExportCertificatePem() }))).Status);
        string file = Directory.GetFiles(service.Process.Directory, "AccessServerCA.crt", SearchOption.AllDirectories).Single();
        Assert.Equal(subject, X509Certificate2.CreateFromPem(File.ReadAllText(file)).Subject);
    }

    [Fact]
    public async Task Disconnects_and_connects_the_domain()
    {
        await Until(async () => (await Call("POST", "ConnectToDomain")).Status == 417, "connected");
        Assert.Equal(200, (await Call("POST", "DisconnectFromDomain")).Status);
        Assert.Equal((417, 3), await Code("POST", "DisconnectFromDomain"));
        int registered = service.Count("> RegisterDeviceReply");
        Assert.Equal(200, (await Call("POST", "ConnectToDomain")).Status);
        await Until(() => Task.FromResult(service.Count("> RegisterDeviceReply") > registered), "registered again");
        await Until(async () => (await Call("POST", "ConnectToDomain")).Status == 417, "connected again");
    }

    [Fact]
    public async Task Resets_the_identity_and_the_new_anonymous_password_signs_in()
    {
        for (int i = 1; i <= 2; i++)
        {
            int before = service.Count("> GenerateRuntimeDomainIdentityReply");
            Assert.Equal(200, (await Call("POST", "ResetIdentity")).Status);
            await Until(() => Task.FromResult(service.Count("> GenerateRuntimeDomainIdentityReply") > before), "new identity");
            using var client = NewClient();
            await Until(async () => await SignIn(client, service.Password()) == HttpStatusCode.OK, "signs in with the new password");
        }
    }

    [Fact]
    public async Task Renews_the_anonymous_password_while_unregistered()
    {
        service.Send("unenroll", "DomainName= ");
        for (int i = 0; i < 2; i++)
        {
            string old = service.Password();
            JsonNode renewed = null;
            await Until(async () => (renewed = (await Call("POST", "RenewAnonymousPassword")).Json)?["anonymousPassword"] != null, "renewed");
            Assert.NotEqual(old, (string)renewed["anonymousPassword"]);
            Assert.Equal(HttpStatusCode.Unauthorized, await SignIn(NewClient(), old));
            Assert.Equal(HttpStatusCode.OK, await SignIn(NewClient(), (string)renewed["anonymousPassword"]));
        }
        service.Send("enroll plant-a", "DomainName=plant-a ");
        await Until(async () => await Code("POST", "RenewAnonymousPassword") == (417, 0), "registered: AlreadyRegistered");
    }

    [Fact]
    public async Task Opens_and_closes_assistance_requests()
    {
        service.Send("require-info on", "requireInfo=True");
        service.Send("enroll plant-a", "DomainName=plant-a ");
        string Request(string name, string contact, string text) => JsonSerializer.Serialize(new { requestName = name, requestContactInfo = contact, requestDescription = text });
        await Until(async () => await Code("POST", "OpenAssistanceRequest", Request("Ann", "", "pump 3 stops")) == (400, 5), "needs the contact");
        foreach (var (name, contact, text) in new[] { ("Ann", "ann@example.com", "pump 3 stops"), ("Bo", "bo@example.com", "valve 7 leaks") })
        {
            Assert.Equal(200, (await Call("POST", "OpenAssistanceRequest", Request(name, contact, text))).Status);
            service.Server.Expect($"< DeviceOpenRequestAssistanceRequest Name={name} ContactInfo={contact} Description={text}");
            await Until(async () => (await Call("POST", "CloseAssistanceRequest")).Status == 200, "closed");
            await Until(async () => await Code("POST", "CloseAssistanceRequest") == (417, 0), "already closed");
        }
    }

    [Fact]
    public async Task Queries_the_connection_logs()
    {
        string Range(DateTimeOffset from, DateTimeOffset to) => $"ConnectionLogsQuery?from={Uri.EscapeDataString(from.ToString("o"))}&to={Uri.EscapeDataString(to.ToString("o"))}";
        var now = DateTimeOffset.Now;
        service.Send("enroll plant-logs", "DomainName=plant-logs ");
        await Until(async () => ((string)(await Call("GET", Range(now.AddHours(-1), now.AddHours(1)))).Json?["fileContent"])?.Contains($"device {Environment.MachineName} connected") == true, "recent log");
        Assert.Equal("time;event\n", (string)(await Call("GET", Range(now.AddDays(-2), now.AddDays(-1)))).Json["fileContent"]);
        Assert.Equal((400, 5), await Code("GET", Range(now, now.AddDays(-1))));
    }

    /// <summary>Reads the event stream until a data line holds the text.</summary>
    private static async Task Receive(StreamReader events, string text)
    {
        using var timeout = new CancellationTokenSource(10000);
        while (!(await events.ReadLineAsync(timeout.Token)).Contains(text)) { }
    }

    [Fact]
    public async Task The_devices_stream_sends_the_state_then_each_change()
    {
        using var response = await service.Client.GetAsync("devices", HttpCompletionOption.ResponseHeadersRead);
        Assert.Equal("text/event-stream", response.Content.Headers.ContentType.MediaType);
        using var events = new StreamReader(await response.Content.ReadAsStreamAsync());
        await Receive(events, "\"$type\":\"PasswordProtection\"");
        service.Server.Send("enroll plant-devices");
        await Receive(events, "\"domainName\":\"plant-devices\"");
    }

    [Fact]
    public async Task The_devices_stream_sends_the_licence_the_access_server_tells()
    {
        using var response = await service.Client.GetAsync("devices", HttpCompletionOption.ResponseHeadersRead);
        using var events = new StreamReader(await response.Content.ReadAsStreamAsync());
        await Receive(events, "\"$type\":\"LicenseStatus\"");
        service.Server.Send("license SN-4711 2");
        await Receive(events, "\"licenseSerialNumber\":\"SN-4711\",\"licenseType\":2}");
        service.Server.Send("license SN-4712 2"); // the serial alone changes
        await Receive(events, "\"licenseSerialNumber\":\"SN-4712\",\"licenseType\":2}");
    }

    [Fact]
    public async Task The_log_stream_sends_the_services_log_lines_as_they_are_written()
    {
        using var response = await service.Client.GetAsync("logging/requests", HttpCompletionOption.ResponseHeadersRead);
        using var events = new StreamReader(await response.Content.ReadAsStreamAsync());
        bool enabled = !(bool)(await Call("GET", "VpnConfiguration")).Json["isStaticIpPoolEnabled"];
        string marker = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}";
        Assert.Equal(204, (await Call("PATCH", "EditVpnConfiguration", $$"""{"isStaticIpPoolEnabled":{{(enabled ? "true" : "false")}},"vpnStaticIpPools":[{"from":"10.9.0.1","to":"10.9.0.9","mask":"255.255.255.0"}]}""")).Status);
        using var timeout = new CancellationTokenSource(10000);
        string line;
        do line = await events.ReadLineAsync(timeout.Token);
        while (!(line.Contains("Update of") && line.Contains("VPN") && string.CompareOrdinal(line[18..37], marker) >= 0));
    }

    // The rules under the endpoints.

    /// <summary>The status and the problem's error code.</summary>
    private async Task<(int, int)> Code(string method, string path, string body = null) =>
        await Call(method, path, body) is var (status, json) ? (status, (int?)json?["code"] ?? -1) : default;

    [Theory]
    [InlineData("PATCH", "EditConnectionConfiguration", """{"portConfiguration":{"$type":"Forced","port":81}}""", "PortConfiguration")]
    [InlineData("PATCH", "EditConnectionConfiguration", """{"proxyConfiguration":{"$type":"SOCKS5","address":"","port":1080}}""", "ProxyConfiguration")]
    [InlineData("PATCH", "EditConnectionConfiguration", "", "body")]
    [InlineData("PATCH", "EditLocalConnectionConfiguration", "", "body")]
    [InlineData("PATCH", "EditInternetSharingConfiguration", "", "body")]
    [InlineData("PATCH", "EditVpnConfiguration", "", "body")]
    [InlineData("PATCH", "EditRuntimeLanguage", "", "body")]
    [InlineData("PATCH", "EditLocalConnectionConfiguration", """{"isEnabled":true,"password":"short"}""", "Password")]
    [InlineData("PATCH", "EditInternetSharingConfiguration", """{"enabledAdapters":[],"useMacAddressAllowList":true,"allowedMacAddresses":["zz"]}""", "AllowedMacAddresses")]
    [InlineData("PATCH", "EditVpnConfiguration", """{"isStaticIpPoolEnabled":true,"vpnStaticIpPools":[]}""", "IsStaticIpPoolEnabled")]
    [InlineData("PATCH", "EditVpnConfiguration", """{"enabledAdapters":[],"isStaticIpPoolEnabled":false,"vpnStaticIpPools":[]}""", "EnabledAdapters")]
    [InlineData("PATCH", "EditRuntimeLanguage", """{"language":"Klingon"}""", "Language")]
    [InlineData("POST", "ImportCertificateAuthority", """{"certificateAuthority":""}""", "CertificateAuthority")]
    [InlineData("POST", "AuthenticateByPassword", "", "body")]
    public async Task A_harmless_mistake_gets_the_validators_400(string method, string path, string body, string field)
    {
        var (status, json) = await Call(method, path, body);
        Assert.Equal(400, status);
        Assert.Equal(5, (int)json["code"]);
        Assert.NotNull(json["errors"][field]);
    }

    [Theory]
    [InlineData("POST ConnectToDomain,POST DisconnectFromDomain,POST ResetIdentity,POST RenewAnonymousPassword,POST OpenAssistanceRequest,POST CloseAssistanceRequest,POST ImportCertificateAuthority,POST RestartRuntimeService", 401)]
    [InlineData("GET ConnectionConfiguration,GET ConnectionLogsQuery,GET RuntimeLogsQuery,GET VpnConfiguration,GET LocalConnectionConfiguration,GET InternetSharingConfiguration,GET SecurityConfiguration,GET devices,GET logging/requests", 401)]
    [InlineData("PATCH EditConnectionConfiguration,PATCH EditVpnConfiguration,PATCH EditLocalConnectionConfiguration,PATCH EditInternetSharingConfiguration,PATCH EditRuntimeLanguage,PATCH EditSecurityConfiguration", 401)]
    [InlineData("GET RuntimeInfo,GET RuntimeLanguage", 200)]
    public async Task Without_the_cookie_only_info_and_language_answer(string endpoints, int status)
    {
        using var client = NewClient();
        foreach (var endpoint in endpoints.Split(','))
            Assert.True(status == (await Call(endpoint.Split(' ')[0], endpoint.Split(' ')[1], endpoint.StartsWith("GET") ? null : "{}", client)).Status, endpoint);
    }

    public static TheoryData<Func<HttpRequest, IResult>, int> Mappings => new()
    {
        { r => new ConnectToDomainTransformer().Transform(new ConnectToDomainResult.AlreadyConnected(), r), 417 },
        { r => new DisconnectFromDomainTransformer().Transform(new DisconnectFromDomainResult.AlreadyDisconnected(), r), 417 },
        { r => new OpenAssistanceRequestTransformer().Transform(new OpenAssistanceRequestResult.AlreadyExecuting(), r), 429 },
        { r => new OpenAssistanceRequestTransformer().Transform(new OpenAssistanceRequestResult.Timeout(), r), 500 },
        { r => new CloseAssistanceRequestTransformer().Transform(new CloseAssistanceRequestResult.AlreadyClosed(), r), 417 },
        { r => new RenewAnonymousPasswordTransformer().Transform(new RenewAnonymousPasswordResult.NotConnected(), r), 417 },
        { r => new ConnectionLogsQueryTransformer().Transform(new ConnectionLogsQueryResult.AlreadyExecuting(), r), 429 },
        { r => new EditVpnConfigurationTransformer().Transform(new EditVpnConfigurationResult.InvalidArguments(new Dictionary<string, string[]>()), r), 400 },
        { r => new EditVpnConfigurationTransformer().Transform(new EditVpnConfigurationResult.UnexpectedError("broken"), r), 500 },
    };

    [Theory]
    [MemberData(nameof(Mappings))]
    public void Each_result_maps_to_its_status(Func<HttpRequest, IResult> transform, int status) =>
        Assert.Equal(status, ((IStatusCodeHttpResult)transform(new DefaultHttpContext().Request)).StatusCode);
}
