// Stand-in for Microsoft.JScript.JScriptCodeProvider (Microsoft.JScript.dll), which no package serves and Mono lacks:
// a code provider of that name whose generator says plainly that JScript code generation is not available here.
using System;
using System.CodeDom.Compiler;

namespace Microsoft.JScript
{
	public class JScriptCodeProvider : CodeDomProvider
	{
		const string NotHere = "JScript code generation is not available here";

		[Obsolete] public override ICodeGenerator CreateGenerator() { throw new NotSupportedException(NotHere); }
		[Obsolete] public override ICodeCompiler CreateCompiler() { throw new NotSupportedException(NotHere); }
	}
}
