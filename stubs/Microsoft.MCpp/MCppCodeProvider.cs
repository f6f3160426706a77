// Stand-in for Microsoft.MCpp.MCppCodeProvider (CppCodeProvider.dll), which no package serves and Mono lacks:
// a code provider of that name whose generator says plainly that Managed C++ code generation is not available here.
using System;
using System.CodeDom.Compiler;

namespace Microsoft.MCpp
{
	public class MCppCodeProvider : CodeDomProvider
	{
		const string NotHere = "Managed C++ code generation is not available here";

		[Obsolete] public override ICodeGenerator CreateGenerator() { throw new NotSupportedException(NotHere); }
		[Obsolete] public override ICodeCompiler CreateCompiler() { throw new NotSupportedException(NotHere); }
	}
}
