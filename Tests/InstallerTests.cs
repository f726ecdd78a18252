/*
 * Runs MyInstallerClassDll and DllInvoke on the test machine. The installer type is created as
 * installutil would create it, and Detect3264 is compared with the OS bitness. DllInvoke loads
 * libc.so.6 to call getpid, so that test needs a Linux system with glibc.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Reflection;
using CustomMelmeTixAction;
using Xunit;

public class InstallerTests
{
    [Fact]
    public void InstallerRefusesThisOs()
    {
        Environment.SetEnvironmentVariable("PROCESSOR_ARCHITECTURE", "AMD64");
        // As installutil does: create the type that [RunInstaller(true)] marks.
        RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(typeof(MyInstallerClassDll), typeof(RunInstallerAttribute));
        Assert.True(run.RunInstaller);
        // Activator.CreateInstance wraps a constructor's exception in TargetInvocationException,
        // so the installer's own error is read from InnerException.
        TargetInvocationException e = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(typeof(MyInstallerClassDll)));
        Assert.IsType<InstallException>(e.InnerException);
        Assert.Equal("Current OS not supported!", e.InnerException.Message);
    }

    [Fact]
    public void Detect3264AnswersFromThisMachine()
    {
        Assert.Equal(!Environment.Is64BitOperatingSystem, MyInstallerClassDll.Detect3264());
    }

    [Fact]
    public void DllInvokeCallsAnExport()
    {
        DllInvoke libc = new DllInvoke("libc.so.6");
        // The DllRegisterServer delegate is reused for getpid because getpid takes no arguments,
        // and its result is compared with an int process id.
        MyInstallerClassDll.DllRegisterServer getpid = (MyInstallerClassDll.DllRegisterServer)libc.Invoke("getpid", typeof(MyInstallerClassDll.DllRegisterServer));
        Assert.Equal(Process.GetCurrentProcess().Id, getpid());
    }
}
