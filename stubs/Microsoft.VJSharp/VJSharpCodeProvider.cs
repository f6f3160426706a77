// Stand-in for Microsoft.VJSharp.VJSharpCodeProvider (VJSharpCodeProvider.dll), which no package serves and Mono lacks:
// a code provider of that name whose generator says plainly that J# code generation is not available here.
using System;
using System.CodeDom.Compiler;

namespace Microsoft.VJSharp
{
	public class VJSharpCodeProvider : CodeDomProvider
	{
		const string NotHere = "J# code generation is not available here";

		[Obsolete] public override ICodeGenerator CreateGenerator() { throw new NotSupportedException(NotHere); }
		[Obsolete] public override ICodeCompiler CreateCompiler() { throw new NotSupportedException(NotHere); }
	}
}
