/*
 * Starts native processes through the CreateProcess export of coredll.dll. Each method passes only
 * an image path and a command line, with zero or null for every other argument, and reports
 * success as a bool.
 */
using System;
using System.Windows.Forms;

using System.Runtime.InteropServices;

public class ProcessLauncher
{
	/// <summary>
	/// Sequential layout lets the marshaller hand these four fields, in this order, to the native
	/// call, which fills them with the new process and thread handles and ids.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class ProcessInformation
	{
		public Int32 ProcessHandle	= 0;
		public Int32 ThreadHandle	= 0;
		public Int32 ProcessId		= 0;
		public Int32 ThreadId		= 0;
	}
	[DllImport("coredll.dll", EntryPoint="CreateProcess", SetLastError=true)]
	private static extern int CreateProcess(string lpImageName, string lpCmdLine,
		IntPtr lpProcessAttributes, IntPtr lpThreadAttributes, int bInheritHandles,
		int dwCreateFlags, IntPtr lpEnvironment, IntPtr lpCurrDirectory,
		byte[] lpStartupInfo, ProcessInformation lpProcInfo);
	
	public ProcessLauncher()
	{
	}
	public static bool LaunchPegHelper(string lpCmdLine)
	{
		ProcessInformation lpProcInfo = new ProcessInformation();
		byte[] lpStartupInfo = new byte[128];
		int result = CreateProcess("\\windows\\peghelp.exe", lpCmdLine, IntPtr.Zero, IntPtr.Zero, 
			0, 0, IntPtr.Zero, IntPtr.Zero, lpStartupInfo, lpProcInfo);
	
		return (result != 0);
	}
	public static bool StartProcess(string lpImageName, string lpCmdLine, ProcessInformation lpProcInfo)
	{
		if (lpProcInfo == null)
		{
			// When the caller passes no object, a local one receives the output, so the handles
			// and ids are not returned.
			lpProcInfo = new ProcessInformation();
		}
		byte[] lpStartupInfo = new byte[128];

		int result = CreateProcess(lpImageName, lpCmdLine, IntPtr.Zero, IntPtr.Zero, 
			0, 0, IntPtr.Zero, IntPtr.Zero, lpStartupInfo, lpProcInfo);

		return (result != 0);
	}

}
