using System;
using System.Reflection;
using System.Text;

namespace NUnitPartner
{
	/// <summary>
	/// The start: writes the test cases of the module of the assembly named on the command line to the console.
	/// </summary>
	public class Program
	{
		public static void Main(string[] args)
		{
			AppGlobal.CmdLineParams = args;
			StringBuilder sb;
			ConcreteGenerator.Instance().GenModuleTestCases(Assembly.LoadFrom(args[0]).ManifestModule, new GenOptions(), out sb);
			Console.WriteLine(sb.ToString());
		}
	}
}
