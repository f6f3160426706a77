using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Reflection;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;

using Microsoft.CSharp;
using Microsoft.VisualBasic;
using Microsoft.JScript;
using Microsoft.VJSharp;
using Microsoft.MCpp;

namespace NUnitPartner
{
	/// <summary>
	/// BaseGenerator class is the base class of the test case generators
	/// </summary>
	public class BaseGenerator
	{
		/// <summary>
		/// Keys of overloaded methods already given a test name. The collection lives as long as
		/// the generator and is never cleared, so suffixes keep growing across classes and repeated
		/// runs on the same instance.
		/// </summary>
		protected StringCollection m_Methods;

		/// <summary>
		/// Get the code provider object according the GenOptions.OutputLan value
		/// </summary>
		/// <returns>CodeDomProvider</returns>
		public CodeDomProvider GetProvider(GenOptions options)
		{
			switch(options.OutputLan)
			{
				case GenOptions.OutputLans.olCSharp: return new CSharpCodeProvider();
				case GenOptions.OutputLans.olJScript:return new JScriptCodeProvider();
				case GenOptions.OutputLans.olVBNet: return new VBCodeProvider();
				case GenOptions.OutputLans.olMCpp: return new MCppCodeProvider();
				case GenOptions.OutputLans.olVJSharp: return new VJSharpCodeProvider();
				// Unknown languages fall back to C#.
				default: return new CSharpCodeProvider();
			}
		}


		/// <summary>
		/// FILE_HEADER_FLAG
		/// </summary>
		private readonly string FILE_HEADER_FLAG = "@#$%^";


        /// <summary>
        /// Constructor
        /// </summary>
        public BaseGenerator()
        {
            // Starts empty, so the first overloaded method gets the suffix 1.
            m_Methods = new StringCollection();
        }


		/// <summary>
		/// Get a simple description of the method prototype
		/// </summary>
		/// <param name="mi">MethodInfo</param>
		/// <returns>string</returns>
		public virtual string GetMethodProtoTypeDesc(MethodInfo mi)
		{
			StringBuilder buf1 = new StringBuilder(mi.Name);

			buf1.Append("(");
			// A comma follows every parameter type, and the Replace below removes the last one.
			// For example, "Add(Int32,Int32,)" becomes "Add(Int32,Int32)" and then
			// "Add(Int32,Int32): Int32". A method with no parameters gives "Run(): Void".
			foreach(ParameterInfo p in mi.GetParameters())
			{
				buf1.Append(p.ParameterType.Name);
				buf1.Append(",");
			}
			buf1.Append(")");
			buf1.Replace(",)", ")"); // for no parameters method


			buf1.Append(": " + mi.ReturnType.Name);

			return buf1.ToString();
		}


        /// <summary>
        /// Generate the CodeDom statement collection that assigning values to the object properties and fields
        /// </summary>
        /// <param name="ParameterInfo"></param>
        /// <param name="GenOptions"></param>
        private CodeStatementCollection GenAssignValues4ObjectParamsMembers(ParameterInfo p, GenOptions options)
        {
			Type aClass = p.ParameterType;

            CodeStatementCollection states = new CodeStatementCollection();

            // instantiate all obj type fields objects
            foreach (FieldInfo fi in aClass.GetFields(GenOptions.PUBLIC_MEMBERS_BINDING_FLAGS))
            {
                // read-only fields cannot be assigned
                if (!fi.IsInitOnly)
                    states.Add(GenAssignStatement4ObjectMembers(p.Name, aClass, fi, options));
            }

            // instantiate all obj type prpeties objects
            foreach (PropertyInfo pi in aClass.GetProperties(GenOptions.PUBLIC_MEMBERS_BINDING_FLAGS))
            {
                // only properties with a public setter and no index parameters can be assigned
                if (pi.GetSetMethod() != null && pi.GetIndexParameters().Length == 0)
                    states.Add(GenAssignStatement4ObjectMembers(p.Name, aClass, pi, options));
            }

            return states;
        }


        /// <summary>
        /// Generate the CodeDom statement that assigning values to the object fields
        /// </summary>
        /// <param name="string"></param>
        /// <param name="Type"></param>
        /// <param name="MemberInfo"></param>
        /// <param name="GenOptions"></param>
        private CodeAssignStatement GenAssignStatement4ObjectMembers(string objName, Type aClass, FieldInfo fi, GenOptions options)
        {
            // Strings get their own member name as value. Integer-named primitives (Int16/32/64,
            // UInt*, IntPtr) get 1, bool gets true, and DateTime is built with its parameterless
            // constructor. Any other type, including double and byte, falls to the last branch and
            // is constructed by its simple type name.
            if (fi.FieldType == typeof(string))
                return new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(options.sVariableNamePrix + objName), fi.Name),
                    new CodePrimitiveExpression(fi.Name));
            else if (fi.FieldType.IsPrimitive && fi.FieldType.Name.IndexOf("Int") > -1)
                return new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(options.sVariableNamePrix + objName), fi.Name),
                    new CodePrimitiveExpression(1));
            else if (fi.FieldType == typeof(bool))
                return new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(options.sVariableNamePrix + objName), fi.Name),
                    new CodePrimitiveExpression(true));
            else if (fi.FieldType == typeof(DateTime))
                return new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(options.sVariableNamePrix + objName), fi.Name),
                    new CodeObjectCreateExpression(fi.FieldType.Name));
            else if (fi.FieldType == typeof(decimal))
                return new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(options.sVariableNamePrix + objName), fi.Name),
                    new CodePrimitiveExpression(1));
            else if (fi.FieldType == typeof(float))
                return new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(options.sVariableNamePrix + objName), fi.Name),
                    new CodePrimitiveExpression(1));
            else
                return new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(options.sVariableNamePrix + objName), fi.Name),
                    new CodeObjectCreateExpression(fi.FieldType.Name));
        }


        /// <summary>
        /// Generate the CodeDom statement that assigning values to the object properties
        /// </summary>
        /// <param name="string"></param>
        /// <param name="Type"></param>
        /// <param name="MemberInfo"></param>
        /// <param name="GenOptions"></param>
        private CodeAssignStatement GenAssignStatement4ObjectMembers(string objName, Type aClass, PropertyInfo pi, GenOptions options)
        {
            // Properties follow the same value rules as fields. The assignment is emitted as a
            // field reference, which renders the same member-access syntax.
            if (pi.PropertyType == typeof(string))
                return new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(options.sVariableNamePrix + objName), pi.Name),
                    new CodePrimitiveExpression(pi.Name));
            else if (pi.PropertyType.IsPrimitive && pi.PropertyType.Name.IndexOf("Int") > -1)
                return new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(options.sVariableNamePrix + objName), pi.Name),
                    new CodePrimitiveExpression(1));
            else if (pi.PropertyType == typeof(bool))
                return new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(options.sVariableNamePrix + objName), pi.Name),
                    new CodePrimitiveExpression(true));
            else if (pi.PropertyType == typeof(DateTime))
                return new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(options.sVariableNamePrix + objName), pi.Name),
                    new CodeObjectCreateExpression(pi.PropertyType.Name));
            else if (pi.PropertyType == typeof(decimal))
                return new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(options.sVariableNamePrix + objName), pi.Name),
                    new CodePrimitiveExpression(1));
            else if (pi.PropertyType == typeof(float))
                return new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(options.sVariableNamePrix + objName), pi.Name),
                    new CodePrimitiveExpression(1));
            else
                return new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(options.sVariableNamePrix + objName), pi.Name),
                    new CodeObjectCreateExpression(pi.PropertyType.Name));
        }

        
        /// <summary>
        /// Generate the method passing parameter variables declaration
        /// </summary>
        /// <param name="string"></param>
        /// <param name="ParameterInfo"></param>
        /// <param name="GenOptions"></param>
        private CodeStatement GenPassingParamDecl(Type aClass, ParameterInfo p, GenOptions options)
        {
            // Unlike object members, decimal and float parameters get their type's MaxValue
            // instead of 1.
            if (p.ParameterType == typeof(string))
                return new CodeVariableDeclarationStatement(p.ParameterType, options.sVariableNamePrix + p.Name,
                    new CodePrimitiveExpression(p.Name));
            else if (p.ParameterType.IsPrimitive && p.ParameterType.Name.IndexOf("Int") > -1)
                return new CodeVariableDeclarationStatement(p.ParameterType, options.sVariableNamePrix + p.Name,
                    new CodePrimitiveExpression(1));
            else if (p.ParameterType == typeof(bool))
                return new CodeVariableDeclarationStatement(p.ParameterType, options.sVariableNamePrix + p.Name,
                    new CodePrimitiveExpression(true));
            else if (p.ParameterType == typeof(DateTime))
                return new CodeVariableDeclarationStatement(p.ParameterType, options.sVariableNamePrix + p.Name,
                    new CodeObjectCreateExpression(p.ParameterType.Name));
            else if (p.ParameterType == typeof(decimal))
                return new CodeVariableDeclarationStatement(p.ParameterType, options.sVariableNamePrix + p.Name,
                    new CodePrimitiveExpression(decimal.MaxValue));
            else if (p.ParameterType == typeof(float))
                return new CodeVariableDeclarationStatement(p.ParameterType, options.sVariableNamePrix + p.Name,
                    new CodePrimitiveExpression(float.MaxValue));
            else
                return new CodeVariableDeclarationStatement(p.ParameterType.Name, options.sVariableNamePrix + p.Name,
                    new CodeObjectCreateExpression(p.ParameterType.Name));
        }


		/// <summary>
		/// Determine if the Type is a class
		/// </summary>
		/// <param name="t">Type</param>
		/// <returns></returns>
		protected virtual bool IsClass(Type t)
		{
			// Any type outside the "System" namespace counts as a class here, including user enums
			// and structs, so those get member assignments. Types in System, such as string, do
			// not.
			return (t.Namespace != "System" && t.Namespace != "System.ValueType" && !t.IsPrimitive && t != typeof(DateTime) && t != typeof(decimal));
		}


        /// <summary>
        /// Generate the method  test cases CodeDom statement collection
        /// </summary>
        /// <param name="Type"></param>
        /// <param name="MethodInfo"></param>
        /// <param name="GenOptions"></param>
        protected virtual CodeStatementCollection GetMethodInvoationStatements(Type aClass, MethodInfo mi, GenOptions options)
        {
            CodeStatementCollection stas = new CodeStatementCollection();

            ParameterInfo[] arrParameterInfo = mi.GetParameters();
            foreach (ParameterInfo p in arrParameterInfo)
            {
                // Object parameters are built in two steps: the variable is created with a
                // parameterless constructor, then each writable public field and property is
                // assigned. The empty snippets only add blank lines around that block.
                if (options.bAssignValToObjParam && IsClass(p.ParameterType))
				{
					stas.Add(new CodeSnippetStatement(""));

					stas.Add(new CodeVariableDeclarationStatement(p.ParameterType.Name, options.sVariableNamePrix + p.Name,
                            new CodeObjectCreateExpression(p.ParameterType.Name)));

                    foreach (CodeStatement sta in GenAssignValues4ObjectParamsMembers(p, options))
                        stas.Add(sta);

					stas.Add(new CodeSnippetStatement(""));
				}
                else
                    stas.Add(GenPassingParamDecl(aClass, p, options));
            }

            
			CodeMethodInvokeExpression o_MethodInvokeExpr = new CodeMethodInvokeExpression(
					new CodeVariableReferenceExpression(options.sVariableNamePrix + aClass.Name),
					mi.Name);
			foreach(ParameterInfo p in arrParameterInfo)
			{
				// Argument names must match the declarations made above: the prefix plus the
				// parameter name.
				o_MethodInvokeExpr.Parameters.Add(new CodeArgumentReferenceExpression(options.sVariableNamePrix + p.Name));
			}	

			stas.Add(o_MethodInvokeExpr);
			

            return stas;
        }


        /// <summary>
        /// Generate a method test case
        /// </summary>
        /// <param name="Type"></param>
        /// <param name="MethodInfo"></param>
        /// <param name="GenOptions"></param>
        protected virtual CodeMemberMethod GetMethodTestCase(Type aClass, MethodInfo mi, GenOptions options)
        {
            CodeMemberMethod methTestCase = new CodeMemberMethod();

			// Determine if it is an overloaded method
			PropertyInfo ExInfo;
			// The overload flag comes from a non-public IsOverloaded property on the runtime
			// MethodInfo type, so it is read through reflection rather than a public member.
			ExInfo = mi.GetType().GetProperty("IsOverloaded", BindingFlags.Instance | BindingFlags.NonPublic);
			// Mono has no such property: there a method is overloaded when its class has more than one method of that name.
			bool bIsOverloaded = ExInfo != null ? (bool) ExInfo.GetValue(mi,null) : aClass.GetMember(mi.Name, MemberTypes.Method, GenOptions.PUBLIC_METHODS_BINDING_FLAGS).Length > 1;

			// Determine the method name
            string methName = mi.Name;
			// NameKey is the class-qualified method name. It tells overloads of the same method
			// apart from same-named methods in other classes.
			string NameKey = string.Format("{0}.{1}", aClass.FullName, methName);
			if (bIsOverloaded)
			{
				// NameKey is recorded before NameKey2 is built, so the count used in the suffix
				// already includes it.
				if (!m_Methods.Contains(NameKey))
					m_Methods.Add(NameKey);

				// The suffix is the current count of the whole m_Methods collection, not a
				// per-method counter. For the first overload of Foo in N.C seen by a fresh
				// generator, "N.C.Foo" is added (count 1), "N.C.Foo1" is recorded and methName
				// becomes "Foo1", giving the test name "TestFoo1". A later overload then gets "Foo2"
				// or higher, depending on what has been added since.
				string NameKey2 = string.Format("{0}.{1}{2}", aClass.FullName, methName, m_Methods.Count.ToString());
				if (!m_Methods.Contains(NameKey2))
				{
					m_Methods.Add(NameKey2);
					methName = NameKey2.Substring(aClass.FullName.Length + 1);
				}
			}
			if (bIsOverloaded && !m_Methods.Contains(NameKey))
			{
				m_Methods.Add(NameKey);
				methName = String.Format("{0}{1}", methName, m_Methods.Count.ToString());
			}
            // Non-overloaded methods keep their plain name, so their tests are named "Test" plus
            // the method name, for example "TestRun".
            methTestCase.Name = "Test" + methName;

            methTestCase.Attributes = MemberAttributes.Public;
            methTestCase.CustomAttributes.Add(new CodeAttributeDeclaration("Test"));
            methTestCase.Statements.Add(new CodeVariableDeclarationStatement(aClass.Name, options.sVariableNamePrix + aClass.Name,
                                        new CodeObjectCreateExpression(aClass.Name)));

			methTestCase.Statements.Add(new CodeSnippetStatement(""));

			if (options.bGenExecTimeCalc)
			{
				// startTime is taken before the loop and endTime after it, so the printed duration
				// covers every iteration, including argument setup.
				methTestCase.Statements.Add(new CodeVariableDeclarationStatement("System.DateTime", options.sVariableNamePrix + "startTime",
											new CodePropertyReferenceExpression(new CodeTypeReferenceExpression("System.DateTime"), "Now")));
				methTestCase.Statements.Add(new CodeSnippetStatement(""));
			}

			// With a value of 1 the calls are emitted inline. Otherwise they are wrapped in a for
			// loop from 0 to iLoopingTimes, so 0 or a negative value yields a loop whose body
			// never runs. The parameter declarations are inside the loop and are repeated on every
			// pass.
			if (options.iLoopingTimes != 1)
			{
				// define a variable used to loop the INTERFACE_TEST_LOOPING_TIMES
				methTestCase.Statements.Add(new CodeVariableDeclarationStatement(typeof(int), "i"));

				CodeIterationStatement iterator = new CodeIterationStatement(
					new CodeAssignStatement(new CodeVariableReferenceExpression("i"), new CodePrimitiveExpression(0)),
					new CodeBinaryOperatorExpression(new CodeVariableReferenceExpression("i"), CodeBinaryOperatorType.LessThan, new CodePrimitiveExpression(options.iLoopingTimes)),
					new CodeAssignStatement(new CodeVariableReferenceExpression("i"), new CodeBinaryOperatorExpression(new CodeVariableReferenceExpression("i"), CodeBinaryOperatorType.Add, new CodePrimitiveExpression(1))));

				foreach (CodeStatement cs in GetMethodInvoationStatements(aClass, mi, options))
					iterator.Statements.Add(cs);

				methTestCase.Statements.Add(iterator);
			}
			else
			{
				foreach (CodeStatement cs in GetMethodInvoationStatements(aClass, mi, options))
					methTestCase.Statements.Add(cs);
			}

			methTestCase.Statements.Add(new CodeSnippetStatement(""));

			if (options.bGenExecTimeCalc)
			{
				methTestCase.Statements.Add(new CodeVariableDeclarationStatement("System.DateTime", options.sVariableNamePrix + "endTime",
												new CodePropertyReferenceExpression(new CodeTypeReferenceExpression("System.DateTime"), "Now")));
				methTestCase.Statements.Add(new CodeVariableDeclarationStatement("System.TimeSpan", options.sVariableNamePrix + "duration",
					new CodeMethodInvokeExpression(new CodeVariableReferenceExpression(options.sVariableNamePrix + "endTime"), "Subtract",
													new CodeVariableReferenceExpression(options.sVariableNamePrix + "startTime"))));
                methTestCase.Statements.Add(new CodeMethodInvokeExpression(new CodeTypeReferenceExpression("System.Console"), "WriteLine",
                    new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(options.sVariableNamePrix + "duration"), "ToString")));
			}

			// return value
            return methTestCase;

        }


		/// <summary>
		/// Add the file header comments to the namespace
		/// </summary>
		/// <param name="CodeNamespace"></param>
		private void AddNamespaceComments(ref CodeNamespace ns)
		{
			// The flag must be the first namespace comment, because the output methods cut the
			// text up to the end of its first occurrence.
			ns.Comments.Add(new CodeCommentStatement(FILE_HEADER_FLAG));
			ns.Comments.Add(new CodeCommentStatement("Generated by " + AppGlobal.GetAppName() + " " + AppGlobal.GetAppVersion()));
			ns.Comments.Add(new CodeCommentStatement(AppGlobal.GetCompany()));
			ns.Comments.Add(new CodeCommentStatement(AppGlobal.GetEmail()));
			ns.Comments.Add(new CodeCommentStatement(""));
		}


        /// <summary>
        /// Get all methods of a class
        /// </summary>
        /// <param name="Type"></param>
        /// <param name="GenOptions"></param>
        private CodeCompileUnit DoGetMethodTestCaseOfCompleteClass(Type aClass, MethodInfo mi, GenOptions options)
        {
            CodeCompileUnit compileUnit = new CodeCompileUnit();

            // Tests go in the class's own namespace with ".Test" appended, and that namespace is
            // imported so the class resolves by simple name.
            CodeNamespace ns = new CodeNamespace(aClass.Namespace + ".Test");

			AddNamespaceComments(ref ns);
            compileUnit.Namespaces.Add(ns);
            ns.Imports.Add(new CodeNamespaceImport("System"));
            ns.Imports.Add(new CodeNamespaceImport("NUnit.Framework"));
            ns.Imports.Add(new CodeNamespaceImport(aClass.Namespace));
			// add the namespaces for the method parameter classes
			foreach (MethodInfo mi2 in aClass.GetMethods(GenOptions.PUBLIC_METHODS_BINDING_FLAGS))
			{
				// add the namespaces for the method parameter classes
				foreach (ParameterInfo p2 in mi2.GetParameters())
				{
					// The namespace of every parameter type of every public method is imported,
					// even when only one method's test is generated.
					ns.Imports.Add(new CodeNamespaceImport(p2.ParameterType.Namespace));
				}
			}

            CodeTypeDeclaration typeDecl = new CodeTypeDeclaration("Test" + aClass.Name);
            ns.Types.Add(typeDecl);
            typeDecl.CustomAttributes.Add(new CodeAttributeDeclaration("TestFixture"));


			// Only the chosen method gets a test case, but it still goes into a complete
			// TestFixture class.
			typeDecl.Members.Add(GetMethodTestCase(aClass, mi, options));
            return compileUnit;
        }


        /// <summary>
        /// Get all methods of a class
        /// </summary>
        /// <param name="Type"></param>
        /// <param name="GenOptions"></param>
        public virtual bool GetMethodTestCaseOfCompleteClass(Type aClass, MethodInfo mi, GenOptions options, out StringBuilder sb)
        {
            ICodeGenerator codeGen = GetProvider(options).CreateGenerator();

			// create the output
			sb = new StringBuilder();

			TextWriter tw = null;

			if(options.OutputTarget == GenOptions.OutputTargets.otTextBox)
				tw = new StringWriter(sb);
            else if (options.OutputTarget == GenOptions.OutputTargets.otFile)
				// file
				tw = new StreamWriter(options.sTargetFolder + "\\Test" + aClass.Name + GetSourceFileExt(options));

            IndentedTextWriter sw = new IndentedTextWriter(tw, "    ");

            try
            {
                codeGen.GenerateCodeFromCompileUnit(DoGetMethodTestCaseOfCompleteClass(aClass, mi, options), sw, new CodeGeneratorOptions());
            }
            finally
            {
                // Closing the indented writer also closes the underlying writer, which flushes and
                // releases the file in file mode, also when generation throws.
                sw.Close();
            }

			if (sb.ToString().Length > 0)
			{
				// Everything up to and including the header flag is removed, which drops the
				// comment marker that precedes the flag. The lines that follow are kept, starting
				// with the line break after the flag.
				sb.Remove(0, sb.ToString().IndexOf(FILE_HEADER_FLAG) + FILE_HEADER_FLAG.Length);
			}

			return true;
        }


		/// <summary>
		/// Get all methods of a class
		/// </summary>
		/// <param name="Type"></param>
		/// <param name="GenOptions"></param>
		private CodeCompileUnit DoGetClassTestCases(Type aClass, GenOptions options)
		{
			CodeCompileUnit compileUnit = new CodeCompileUnit();

			CodeNamespace ns = new CodeNamespace(aClass.Namespace + ".Test");

			AddNamespaceComments(ref ns);
			compileUnit.Namespaces.Add(ns);
			ns.Imports.Add(new CodeNamespaceImport("System"));
			ns.Imports.Add(new CodeNamespaceImport("NUnit.Framework"));
			ns.Imports.Add(new CodeNamespaceImport(aClass.Namespace));
			// add the namespaces for the method parameter classes
			foreach (MethodInfo mi in aClass.GetMethods(GenOptions.PUBLIC_METHODS_BINDING_FLAGS))
			{
				// add the namespaces for the method parameter classes
				foreach (ParameterInfo p in mi.GetParameters())
				{
					ns.Imports.Add(new CodeNamespaceImport(p.ParameterType.Namespace));
				}
			}
			CodeTypeDeclaration typeDecl = new CodeTypeDeclaration("Test" + aClass.Name);
			typeDecl.CustomAttributes.Add(new CodeAttributeDeclaration("TestFixture"));
			ns.Types.Add(typeDecl);

			foreach(MethodInfo mi in aClass.GetMethods(GenOptions.PUBLIC_METHODS_BINDING_FLAGS))
			{
				typeDecl.Members.Add(GetMethodTestCase(aClass, mi, options));
			}

			return compileUnit;
		}


		/// <summary>
		/// Get all methods of a class
		/// </summary>
		/// <param name="Type"></param>
		/// <param name="GenOptions"></param>
		public virtual bool GetClassTestCases(Type aClass, GenOptions options, out StringBuilder sb)
		{
			ICodeGenerator codeGen = GetProvider(options).CreateGenerator();

			// create the output
			sb = new StringBuilder();
			TextWriter tw = null;

			if(options.OutputTarget == GenOptions.OutputTargets.otTextBox)
				tw = new StringWriter(sb);
			else if (options.OutputTarget == GenOptions.OutputTargets.otFile)
				// file
				tw = new StreamWriter(options.sTargetFolder + "\\Test" + aClass.Name + GetSourceFileExt(options));

			IndentedTextWriter sw = new IndentedTextWriter(tw, "    ");

			try
			{
				codeGen.GenerateCodeFromCompileUnit(DoGetClassTestCases(aClass, options), sw, new CodeGeneratorOptions());
			}
			finally
			{
				sw.Close();
			}

			// remove the file header flags
			if (sb.Length > 0)
				sb.Remove(0, sb.ToString().IndexOf(FILE_HEADER_FLAG) + FILE_HEADER_FLAG.Length);

			return true;
		}


		/// <summary>
		/// Get test case source file extend name
		/// </summary>
		/// <param name="GenOptions"></param>
		protected virtual string GetSourceFileExt(GenOptions options)
		{
			switch(options.OutputLan)
			{
				case GenOptions.OutputLans.olCSharp: return  ".cs";
				case GenOptions.OutputLans.olJScript: return ".js";
				case GenOptions.OutputLans.olVBNet: return ".vb";
				case GenOptions.OutputLans.olMCpp: return ".cpp";
				case GenOptions.OutputLans.olVJSharp: return ".java";
				// Unknown languages get a distinctive extension rather than a language one.
				default: return ".NUnitPartnerGenerated";
			}
		}


		/// <summary>
		/// Generate all classes test cases in a module
		/// </summary>
        /// <param name="Module"></param>
        /// <param name="GenOptions"></param>
		public virtual bool GenModuleTestCases(Module m, GenOptions options, out StringBuilder sb)
        {
			StringBuilder buf = new StringBuilder();

			ICodeGenerator codeGen = GetProvider(options).CreateGenerator();

			foreach(Type aClass in m.GetTypes())
			{
				// create the output
				sb = new StringBuilder();
				TextWriter tw = null;

				if(options.OutputTarget == GenOptions.OutputTargets.otTextBox)
					tw = new StringWriter(sb);
                else if (options.OutputTarget == GenOptions.OutputTargets.otFile)
					// file
					tw = new StreamWriter(options.sTargetFolder + "\\Test" + aClass.Name + GetSourceFileExt(options));

				IndentedTextWriter sw = new IndentedTextWriter(tw, "    ");

				// For the text box, sb holds the full output, because StringWriter writes straight
				// into it; sw is closed even when generation throws.
				try
				{
					codeGen.GenerateCodeFromCompileUnit(DoGetClassTestCases(aClass, options), sw, new CodeGeneratorOptions());
				}
				finally
				{
					sw.Close();
				}

				// In file mode each class goes to its own file and nothing is appended to buf, so
				// the returned text is empty.
				if(options.OutputTarget == GenOptions.OutputTargets.otTextBox)
				{
					// add; the first class's header flag is removed from buf below, the others' here
					if (buf.Length > 0) sb.Remove(0, sb.ToString().IndexOf(FILE_HEADER_FLAG) + FILE_HEADER_FLAG.Length);
					buf.Append(sb.ToString());
					buf.Append(Environment.NewLine);
				}
			}

			// remove the file header flags
			if (buf.Length > 0)
				buf.Remove(0, buf.ToString().IndexOf(FILE_HEADER_FLAG) + FILE_HEADER_FLAG.Length);
			sb = buf;

			return true;
        }


        /// <summary>
        /// Generate the assembly test cases
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="GenOptions"></param>
        public virtual bool GenAssemblyTestCases(Assembly assem, GenOptions options)
        {
            return true;
        }


		/// <summary>
		/// Retrieve the ICSharpCode.TextEditor highlighting strategy according to the GenOptions
		/// </summary>
		/// <returns>string</returns>
		public string GetICSharpCodeTextEditorHighlightingStrategyName(GenOptions options)
		{
			switch(options.OutputLan)
			{
				case GenOptions.OutputLans.olCSharp: return "C#";
				case GenOptions.OutputLans.olJScript:return "JavaScript";
				case GenOptions.OutputLans.olVBNet: return "VBNET";
				case GenOptions.OutputLans.olMCpp: return "C++.NET";
				case GenOptions.OutputLans.olVJSharp: return "Java";
				// This default only mirrors the file extension fallback; it is not a highlighting
				// name.
				default: return ".NUnitPartnerGenerated";
			}
		}
	}
}
