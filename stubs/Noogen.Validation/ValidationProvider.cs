// Stand-in for Noogen.Validation's ValidationProvider (BloggerToCHM's entry editor), which no package serves here.
// Controls marked required are checked by Validate(); an empty one gets its message shown beside it
// (through the framework's ErrorProvider) and Validate() answers false.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Noogen.Validation
{
    public class ValidationProvider : ErrorProvider
    {
        private readonly Dictionary<Control, string> required = new Dictionary<Control, string>();

        public ValidationProvider(IContainer container) : base(container)
        {
        }

        public void SetRequired(Control control, string message)
        {
            required[control] = message;
        }

        public bool Validate()
        {
            bool valid = true;
            foreach (KeyValuePair<Control, string> pair in required)
            {
                bool empty = pair.Key.Text.Trim().Length == 0;
                SetError(pair.Key, empty ? pair.Value : string.Empty);
                valid &= !empty;
            }
            return valid;
        }
    }
}
