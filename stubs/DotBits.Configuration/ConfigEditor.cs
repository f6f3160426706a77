// Stand-in for DotBits.Configuration's ConfigEditor (BloggerToCHM's File > Options), which no package serves here.
// A dialog that lists the given appSettings keys with their descriptions and current values and saves
// the edited values into the program's .config file.
using System.Collections.Generic;
using System.Configuration;
using System.Windows.Forms;

namespace DotBits.Configuration
{
    public class ConfigEditor : Form
    {
        private readonly DataGridView grid = new DataGridView();

        public List<KeyValuePair<string, string>> Descriptions { get; set; }

        public ConfigEditor()
        {
            Text = "Options";
            Width = 640;
            Height = 400;
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.Columns.Add("Key", "Setting");
            grid.Columns.Add("Description", "Description");
            grid.Columns.Add("Value", "Value");
            grid.Columns[0].ReadOnly = true;
            grid.Columns[1].ReadOnly = true;
            Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            ok.Click += delegate { Save(); };
            Controls.Add(grid);
            Controls.Add(ok);
            AcceptButton = ok;
            Load += delegate { Fill(); };
        }

        private void Fill()
        {
            if (Descriptions == null) return;
            KeyValueConfigurationCollection settings = Open().AppSettings.Settings;
            foreach (KeyValuePair<string, string> pair in Descriptions)
            {
                KeyValueConfigurationElement element = settings[pair.Key];
                grid.Rows.Add(pair.Key, pair.Value, element == null ? string.Empty : element.Value);
            }
        }

        private void Save()
        {
            System.Configuration.Configuration config = Open();
            KeyValueConfigurationCollection settings = config.AppSettings.Settings;
            foreach (DataGridViewRow row in grid.Rows)
            {
                string key = (string)row.Cells[0].Value;
                string value = row.Cells[2].Value == null ? string.Empty : row.Cells[2].Value.ToString();
                if (settings[key] == null) settings.Add(key, value);
                else settings[key].Value = value;
            }
            config.Save(ConfigurationSaveMode.Modified);
        }

        private static System.Configuration.Configuration Open()
        {
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        }
    }
}
