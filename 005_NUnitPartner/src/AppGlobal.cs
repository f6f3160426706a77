// AppGlobal.cs
using System;
using System.Windows.Forms;
using System.Reflection;
namespace NUnitPartner
{
	public class AppGlobal
	{
        /// <summary>
        /// Holds one array shared by every caller through CmdLineParams. It stays null until the
        /// setter assigns it, and nothing here copies or checks the array.
        /// </summary>
        static string[] _CmdLineParams = null;

	    /// <summary>
	    /// Scans the executing assembly's own attributes, with inherited ones excluded, and returns
	    /// the first AssemblyTitleAttribute's Title, or an empty string when none is declared.
	    /// </summary>
	    public static string GetAppName()
        {
		    Object[] Attributes;
		    Attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(false);
		    foreach( Attribute attr in Attributes ) {
			    if ( attr is System.Reflection.AssemblyTitleAttribute ) { return (attr as AssemblyTitleAttribute).Title; }
		    }
		    return "";
	    }
	    /// <summary>
	    /// Uses the same scan as GetAppName, but matches AssemblyDescriptionAttribute and returns
	    /// its Description.
	    /// </summary>
	    public static string GetAppDesc()
        {
		    Object[] Attributes;
		    Attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(false);
		    foreach( Attribute attr in Attributes ) {
			    if ( attr is System.Reflection.AssemblyDescriptionAttribute ) { return (attr as System.Reflection.AssemblyDescriptionAttribute).Description; }
		    }
		    return "";
	    }
	    /// <summary>
	    /// Uses the same scan again, returning the Company of the first AssemblyCompanyAttribute,
	    /// or an empty string.
	    /// </summary>
	    public static string GetCompany()
        {
		    Object[] Attributes;
		    Attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(false);
		    foreach( Attribute attr in Attributes ) {
			    if ( attr is System.Reflection.AssemblyCompanyAttribute ) { return (attr as System.Reflection.AssemblyCompanyAttribute).Company; }
		    }
		    return "";
	    }
	    public static string GetWeb()
        {
		    return "http://projects.example/testgennet";
	    }
	    public static string GetAppVersion()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString() + " Beta";
	    }
	    public static string GetEmail()
        {
		    return "talmezo@mail.example";
	    }
	    public static string GetCopyright()
        {
		    return "Copyright(C) Talmezo 2005, all rights reserved";
	    }
        /// <summary>
        /// Readers get whatever array was last stored, which is null if nothing was ever assigned.
        /// </summary>
        public static string[] CmdLineParams
        { get { return _CmdLineParams; }
          set { _CmdLineParams = value; }
        }
	}
}
