/*
 * Holds generation settings as public fields with defaults: C# output to a text box, one loop, no
 * timing or console output, and an unset target folder. It also defines two shared BindingFlags
 * sets for reflection lookups.
 */
using System;
using System.Reflection;

namespace NUnitPartner
{
    public class GenOptions
    {
        /// <summary>Output programming language</summary>
        public enum OutputLans
        {
            olCSharp,
            olVBNet,
            olJScript,
            olMCpp,
            olVJSharp
        }
        /// <summary>Output programming language</summary>
        public OutputLans OutputLan = OutputLans.olCSharp;
        /// <summary>Output programming target</summary>
        public enum OutputTargets
        {
            otTextBox,
            otFile
        }
        /// <summary>Output programming target</summary>
        public OutputTargets OutputTarget = OutputTargets.otTextBox;

        /// <summary>When generating for assert setup, whether to assign value then expai </summary>
        public Boolean bAssignValToObjParam = true;

        public int iLoopingTimes = 1;
        public Boolean bGenExecTimeCalc = false;
        public Boolean bGenWriteReturnsToConsole = false;
        public String sVariableNamePrix = "";
        public String sTargetFolder;

        /// <summary>
        /// DeclaredOnly leaves out inherited members, so only public static and instance members
        /// declared on the type itself are matched.
        /// </summary>
        public static readonly BindingFlags PUBLIC_METHODS_BINDING_FLAGS =
            BindingFlags.DeclaredOnly |
            BindingFlags.Instance |
            BindingFlags.Static |
            BindingFlags.Public;

        /// <summary>
        /// Unlike the methods flags, this set has neither Static nor DeclaredOnly, so it matches
        /// inherited public instance members but no static ones.
        /// </summary>
        public static readonly BindingFlags PUBLIC_MEMBERS_BINDING_FLAGS =
            BindingFlags.Instance |
            BindingFlags.Public;
    }
}
