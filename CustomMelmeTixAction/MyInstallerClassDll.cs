/*
 * Installs and removes a virtual webcam driver, and is found by install tools through
 * RunInstaller. The constructor reads the Windows version and processor width, picks the driver
 * subfolder name kept in strDriver, and throws InstallException on any unsupported system, so the
 * install cannot start there. After the base install, OnAfterInstall runs a chain of hidden helper
 * programs from the application folder, waiting for each one before starting the next.
 * OnBeforeUninstall uses the same strDriver to run the device tool's uninstall mode before the
 * base uninstall removes the files.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;

using System.Diagnostics;
using System.IO;
using System.Management;

namespace CustomMelmeTixAction
{
	[RunInstaller(true)]
	public class MyInstallerClassDll : System.Configuration.Install.Installer
	{	

        /// <summary>
        /// Detected platform. Only OS_NOTSUPPORT is compared anywhere; the other values just record
        /// which branch the constructor took.
        /// </summary>
        public enum MYOSTYPE
        {
            OS_NOTSUPPORT = 0,      //不支持的操作系统  
            OS_XP32,                //操作系统为32位的xp
            OS_XP64,                //操作系统为64位的xp
            OS_VISTA32,             //操作系统为32位的vista
            OS_VISTA64,             //操作系统为64位的vista
            OS_WIN732,              //操作系统为32位的win7
            OS_WIN764               //操作系统为64位的win7
        };

        /// <summary>
        /// Delegate shapes for native exports, usable as the type argument of DllInvoke.Invoke.
        /// String arguments travel as IntPtr, so callers must allocate and free the unmanaged text
        /// themselves.
        /// </summary>
        public delegate int IntallMxDriver(IntPtr InfPath, IntPtr InstSection, int bService);
        public delegate int UnIntallMxDriver(IntPtr InfPath, IntPtr InstSection);
        public delegate void InstallProfile(IntPtr srcProfile);
        public delegate int DllRegisterServer();

        private MYOSTYPE myOsType;
        /// <summary>
        /// Subfolder under Driver that holds the build for this OS and width, for example Win7x64.
        /// It is set once in the constructor and read by both the install and uninstall paths.
        /// </summary>
        private string strDriver;
     

       
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public MyInstallerClassDll() : base()
		{
			//This call is required by the Designer.
			InitializeComponent();

            // True means the processor reports a 32-bit address width.
            bool bdetect3264 = Detect3264();
            string OSArchitecture = System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            string OSArchitecture64 = System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432");

            // Every branch below that matches nothing leaves these defaults in place, so the check
            // at the end rejects it.
            myOsType = MYOSTYPE.OS_NOTSUPPORT;
            strDriver = "";

            // Checked before the version tests, so an Itanium machine is refused whatever its
            // Windows version. The match ignores case, as Windows writes it "IA64".
            if( OSArchitecture.ToLowerInvariant().Contains("ia64") )
            {
                myOsType = MYOSTYPE.OS_NOTSUPPORT;
                strDriver = "";
            }
            else if(System.Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                myOsType = MYOSTYPE.OS_NOTSUPPORT;
                strDriver = "";
            }
            else if(System.Environment.OSVersion.Version.Major < 5)
            {
                myOsType = MYOSTYPE.OS_NOTSUPPORT;
                strDriver = "";
            }
            else if(System.Environment.OSVersion.Version.Major == 5 &&
                System.Environment.OSVersion.Version.Minor == 0)
            {
                myOsType = MYOSTYPE.OS_NOTSUPPORT;
                strDriver = "";
            }
            else if(System.Environment.OSVersion.Version.Major == 5 &&
                System.Environment.OSVersion.Version.Minor == 1)
            {
                if(bdetect3264)
                {
                    myOsType = MYOSTYPE.OS_XP32;
                    strDriver = "XPx86";
                }
                else
                {
                    myOsType = MYOSTYPE.OS_XP64;
                    strDriver = "XP64";
                }
            }
            else if(System.Environment.OSVersion.Version.Major == 5 &&
                System.Environment.OSVersion.Version.Minor == 2)
            {
                if(bdetect3264)
                {
                    myOsType = MYOSTYPE.OS_XP32;
                    strDriver = "XPx86";
                }
                else
                {
                    myOsType = MYOSTYPE.OS_XP64;
                    strDriver = "XPx64";
                }
            }
            else if(System.Environment.OSVersion.Version.Major == 6 &&
                System.Environment.OSVersion.Version.Minor == 0)
            {
                if(bdetect3264)
                {
                    myOsType = MYOSTYPE.OS_VISTA32;
                    strDriver = "Win7x86";
                }
                else
                {
                    myOsType = MYOSTYPE.OS_VISTA64;
                    strDriver = "Win7x64";
                }
            }
            else if(System.Environment.OSVersion.Version.Major == 6 &&
                System.Environment.OSVersion.Version.Minor == 1)
            {
                if(bdetect3264)
                {
                    myOsType = MYOSTYPE.OS_WIN732;
                    strDriver = "Win7x86";
                }
                else
                {
                    myOsType = MYOSTYPE.OS_WIN764;
                    strDriver = "Win7x64";
                }
            }
            else if(System.Environment.OSVersion.Version.Major > 6)
            {
                if(bdetect3264)
                {
                    myOsType = MYOSTYPE.OS_WIN732;
                    strDriver = "Win7x86";
                }
                else
                {
                    myOsType = MYOSTYPE.OS_WIN764;
                    strDriver = "Win7x64";
                }
            }

            // Reached for IA64, non-NT platforms, versions before 5.1, and major 6 with minor 2 or
            // higher, because none of these set a type.
            if(myOsType == MYOSTYPE.OS_NOTSUPPORT)
            {
                throw new InstallException("Current OS not supported!");
            }

		}

        /// <summary>
        /// Queries WMI Win32_Processor on the local machine and returns true when AddressWidth is
        /// "32". With several processors, the last one returned decides. With none, the result is
        /// false, and callers then treat the machine as 64-bit.
        /// </summary>
        public static bool Detect3264()
        {
            ConnectionOptions coOption = new ConnectionOptions();
            ManagementScope ms = new ManagementScope("\\\\localhost", coOption);
            ObjectQuery oQuery = new ObjectQuery("select AddressWidth from Win32_Processor");
            ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(ms, oQuery);
            ManagementObjectCollection moReturn = moSearcher.Get();

            bool bIs32 = false;
            foreach (ManagementObject mo in moReturn)
            {
                bIs32 = (mo["AddressWidth"].ToString() == "32");
            }
            return bIs32;
        } 

		public override void Install(IDictionary stateSaver)
		{
			base.Install(stateSaver);
		}

        /// <summary>
        /// Runs after the base install has copied the files, so every helper path below must
        /// already exist under the assembly's folder.
        /// </summary>
        protected override void OnAfterInstall(IDictionary savedState)
        {
            //hook安装结束 
            base.OnAfterInstall(savedState);

            // AssemblyPath is the full path of this DLL in the install target, so strSourceDir is
            // the installed application folder.
            String strSourceDir = Path.GetDirectoryName(Context.Parameters["AssemblyPath"]);
            String strSystem32 = Environment.GetFolderPath(Environment.SpecialFolder.System);
            // The width is queried again rather than stored. It chooses the x86 or x64 device
            // tool, while strDriver already holds the same choice for the driver files.
            bool bIs32 = MyInstallerClassDll.Detect3264();

            // Step 1 runs MxKsPumper from the per-OS folder with -Profile and two quoted paths:
            // the proxy DLL beside it, and a .bin file under the common application data folder.
            ProcessStartInfo processRegister = new ProcessStartInfo();
            processRegister.FileName = strSourceDir + "\\Driver\\" + strDriver + "\\MxKsPumper.exe";
            processRegister.Arguments = "-Profile \"" + strSourceDir + "\\Driver\\" + strDriver + "\\MxKsProxy.dll\" \"" + Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\GarsaNo\\Webcam\\MxWebCam_.bin\"";
                                        
            processRegister.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;//设置不显示
            // UseShellExecute must be false for CreateNoWindow to take effect and for FileName to
            // be started directly as an executable.
            processRegister.UseShellExecute = false;
            processRegister.CreateNoWindow = true;
            System.Diagnostics.Process Register = System.Diagnostics.Process.Start(processRegister);
            // Waiting keeps the steps strictly in order; this step's exit code is not examined.
            Register.WaitForExit();

            //安装虚拟摄像头

            ProcessStartInfo processInstall = new ProcessStartInfo();
            // Step 2: the device tool that matches the OS width installs (-I) the driver from the
            // per-OS co-installer DLL and INF.
            if (bIs32)
            {
                processInstall.FileName = strSourceDir + "\\Driver\\DevInstX86.exe";
            }
            else
            {
                processInstall.FileName = strSourceDir + "\\Driver\\DevInstX64.exe";
            }
            processInstall.Arguments = "-I \"" + strSourceDir + "\\Driver\\" + strDriver + "\\MxCamCoinstall.dll\" \"" + strSourceDir + "\\Driver\\" + strDriver + "\\MxKsDriver.inf\"";

            processInstall.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;//设置不显示
            processInstall.UseShellExecute = false;
            processInstall.CreateNoWindow = true;
            System.Diagnostics.Process install = System.Diagnostics.Process.Start(processInstall);
            install.WaitForExit();
            // Exit code 4 fails the install with a message saying the machine must be restarted
            // after an uninstall before the driver can be installed again. Any other code is
            // accepted.
            if (install.ExitCode == 4)
            {
                throw new InstallException("驱 动 卸 载 后 需 要 先 重 启 机 器 才 能 重 新 安 装!");
            }

            // Step 3 silently (/s) registers MxKsHelper.dll from the application folder, using
            // regsvr32 from the System folder.
            ProcessStartInfo processInstallHelper = new ProcessStartInfo();
            processInstallHelper.FileName = strSystem32 + "\\regsvr32.exe";
            processInstallHelper.Arguments = "/s \"" + strSourceDir + "\\MxKsHelper.dll\"";

            processInstallHelper.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;//设置不显示
            processInstallHelper.UseShellExecute = false;
            processInstallHelper.CreateNoWindow = true;

            System.Diagnostics.Process installHelper = System.Diagnostics.Process.Start(processInstallHelper);
            installHelper.WaitForExit();

            // Step 4 runs GMCamKit.exe from the application folder with -A. As in steps 1 and 3,
            // its result is not checked.
            ProcessStartInfo processADDVCam = new ProcessStartInfo();
            processADDVCam.FileName = strSourceDir + "\\GMCamKit.exe";
            processADDVCam.Arguments = "-A";
            processADDVCam.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;//设置不显示
            processADDVCam.UseShellExecute = false;
            processADDVCam.CreateNoWindow = true;
            System.Diagnostics.Process AddVCam = System.Diagnostics.Process.Start(processADDVCam);
            AddVCam.WaitForExit();
        }

        /// <summary>
        /// Repeats the constructor's OS test before the base install places any files.
        /// </summary>
        protected override void OnBeforeInstall(IDictionary savedState)
        {
            base.OnBeforeInstall(savedState);
           
            //首先判断操作系统
            if (myOsType == MYOSTYPE.OS_NOTSUPPORT)
            {
                
                throw new InstallException("Current OS not supported!");
            }
        }


        public override void Uninstall(IDictionary savedState)  //卸载
        {
            base.Uninstall(savedState);


        }


        /// <summary>
        /// Runs before the base uninstall deletes files, so the device tool and the driver folder
        /// still exist at this point.
        /// </summary>
        protected override void OnBeforeUninstall(IDictionary savedState)//开始卸载动作
        {

            base.OnBeforeUninstall(savedState);
            String strSourceDir = Path.GetDirectoryName(Context.Parameters["AssemblyPath"]);
            String strSystem32 = Environment.GetFolderPath(Environment.SpecialFolder.System);
            // strDriver comes from this instance's constructor, which reflects the machine as it
            // is now and not savedState.
            bool bIs32 = MyInstallerClassDll.Detect3264();
            
            //卸载虚拟摄像头
            ProcessStartInfo processInstall = new ProcessStartInfo();
            if (bIs32)
            {
                processInstall.FileName = strSourceDir + "\\Driver\\DevInstX86.exe";
            }
            else
            {
                processInstall.FileName = strSourceDir + "\\Driver\\DevInstX64.exe";
            }

            // Uses the same arguments as install step 2, but with -U. The exit code is not
            // checked, so a failed removal does not stop the uninstall.
            processInstall.Arguments = "-U \"" + strSourceDir + "\\Driver\\" + strDriver + "\\MxCamCoinstall.dll\" \"" + strSourceDir + "\\Driver\\" + strDriver + "\\MxKsDriver.inf\"";


            processInstall.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;//设置不显示
            processInstall.UseShellExecute = false;
            processInstall.CreateNoWindow = true;
            System.Diagnostics.Process install = System.Diagnostics.Process.Start(processInstall);
            install.WaitForExit();

        }
 
	


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			//
			// MyInstallerClass
			//
            this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
