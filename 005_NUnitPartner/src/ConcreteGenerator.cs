using System.Windows.Forms;
using System.Reflection;

namespace NUnitPartner
{
	/// <summary>
	/// ConcreteGenerator extends the BaseGenerator class.
    /// 
    /// A shared instance is obtained through the static Instance method,
    /// which clears the collected methods before returning it.
	/// </summary>
    public class ConcreteGenerator : BaseGenerator
	{
        /// <summary>
        /// Lazily created on first Instance call and then reused for every later call; there is no
        /// locking.
        /// </summary>
        private static ConcreteGenerator _instance;

        public ConcreteGenerator()
		{
		}

 
        public override string GetMethodProtoTypeDesc(MethodInfo mi)
        {
            return base.GetMethodProtoTypeDesc(mi);
        }
        public static ConcreteGenerator Instance()
        {
            if (_instance == null)
            {
                _instance = new ConcreteGenerator();
            }
            // Collected methods are cleared on every fetch, so callers each start from an empty
            // list, and any list an earlier caller still holds is emptied too.
            _instance.m_Methods.Clear();
            return _instance;
        }


    }
}
