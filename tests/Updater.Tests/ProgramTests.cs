using System.Reflection;
using Xunit;

// Runs the updater's commands through Program.Main. The updater looks for its Activation folder
// next to AppContext.BaseDirectory, so each test points that at its own temp directory.
public sealed class ProgramTests : IDisposable {
    private const string BaseDirKey = "APP_CONTEXT_BASE_DIRECTORY";
    private readonly object? _oldBaseDir = AppContext.GetData(BaseDirKey);
    private readonly string _dir = Directory.CreateTempSubdirectory("updater-").FullName;

    public ProgramTests() {
        AppContext.SetData(BaseDirKey, _dir + Path.DirectorySeparatorChar);
    }

    public void Dispose() {
        AppContext.SetData(BaseDirKey, _oldBaseDir);
        Directory.Delete(_dir, true);
    }

    private static int Run(params string[] args) {
        var main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)!;
        return (int)main.Invoke(null, new object[] { args })!;
    }

    private string PathOf(string name) => Path.Combine(_dir, name);

    // Stands in for a Windows installer program in the Activation folder: it only exits 0.
    private void FakeProgram(string name) {
        string path = Path.Combine(_dir, "Activation", name);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, "#!/bin/sh\nexit 0\n");
        File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
    }

    [Fact]
    public void CopyFile_CopiesThenOverwritesReadOnlyTarget() {
        File.WriteAllText(PathOf("a.txt"), "first");
        Assert.Equal(0, Run("CopyFile", PathOf("a.txt"), PathOf("b.txt")));
        Assert.Equal("first", File.ReadAllText(PathOf("b.txt")));

        File.WriteAllText(PathOf("a.txt"), "second");
        File.SetAttributes(PathOf("b.txt"), FileAttributes.ReadOnly);
        Assert.Equal(0, Run("CopyFile", PathOf("a.txt"), PathOf("b.txt")));
        Assert.Equal("second", File.ReadAllText(PathOf("b.txt")));
    }

    [Fact]
    public void DeleteFile_DeletesFile() {
        File.WriteAllText(PathOf("a.txt"), "x");
        Assert.Equal(0, Run("DeleteFile", PathOf("a.txt")));
        Assert.False(File.Exists(PathOf("a.txt")));
    }

    [Fact]
    public void UpdateProgram_WithInstallersButNoWindowsRegistry_Returns1() {
        FakeProgram("Unpack");
        FakeProgram("Install.exe");
        Assert.Equal(1, Run("UpdateProgram", "Vendor", "Product"));
    }

    [Fact]
    public void RevertProgram_WithInstallersButNoWindowsRegistry_Returns1() {
        FakeProgram("Unpack");
        FakeProgram("Install.exe");
        Assert.Equal(1, Run("RevertProgram", "Vendor", "Product"));
    }

    [Theory]
    [InlineData(-1)]
    [InlineData(-1, "copyfile", "a", "b")]
    [InlineData(-2, "CopyFile", "a")]
    [InlineData(-2, "DeleteFile")]
    [InlineData(-2, "UpdateProgram", "Vendor")]
    [InlineData(-2, "RevertProgram", "Vendor", "Product", "extra")]
    public void ArgumentRules(int expected, params string[] args) {
        Assert.Equal(expected, Run(args));
    }

    [Fact]
    public void ErrorPaths() {
        // A missing source fails; a missing file to delete counts as deleted.
        Assert.Equal(1, Run("CopyFile", PathOf("missing.txt"), PathOf("b.txt")));
        Assert.Equal(0, Run("DeleteFile", PathOf("missing.txt")));
        // Without the Activation installers the process start fails and its -1 is returned as is.
        Assert.Equal(-1, Run("UpdateProgram", "Vendor", "Product"));
        Assert.Equal(-1, Run("RevertProgram", "Vendor", "Product"));
    }
}
