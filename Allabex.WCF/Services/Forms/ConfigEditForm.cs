/*
 * Builds, in code, a dialog that shows an XmlSettings object in a PropertyGrid and raises one of
 * three events from its buttons. The grid edits the given object directly, so changes reach it as
 * they are typed. The Save, Apply and Cancel events only tell the owner when to persist, apply or
 * undo them. Save and Cancel also set DialogResult, which closes a modal dialog; Apply leaves it
 * open.
 */
using System;
using System.Windows.Forms;
using Allabex.WCF.Common.Configuration;

namespace Allabex.WCF.Services.Forms
{
    /// <summary>
    /// Редактор настроек: a property grid over Settings with Save, Apply and Cancel.
    /// </summary>
    public class ConfigEditForm : Form
    {
        private readonly PropertyGrid propertyGrid;

        public event EventHandler SettingsChangeSave;
        public event EventHandler SettingsChangeApply;
        public event EventHandler SettingsChangeCancel;

        public ConfigEditForm()
        {
            ClientSize = new System.Drawing.Size(480, 400);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };

            Button btnSave = new Button { Name = "btnSave", Text = "Сохранить", Width = 90 };
            Button btnApply = new Button { Name = "btnApply", Text = "Применить", Width = 90 };
            Button btnCancel = new Button { Name = "btnCancel", Text = "Отмена", Width = 90 };
            btnSave.Click += (s, a) => { Raise(SettingsChangeSave); DialogResult = DialogResult.OK; };
            btnApply.Click += (s, a) => Raise(SettingsChangeApply);
            btnCancel.Click += (s, a) => { Raise(SettingsChangeCancel); DialogResult = DialogResult.Cancel; };

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            // With right-to-left flow the first control added sits at the right edge, so the
            // buttons read Save, Apply, Cancel from left to right.
            buttons.Controls.AddRange(new Control[] { btnCancel, btnApply, btnSave });

            // The Fill grid is added before the bottom panel because docking lays out the
            // last-added control first. The panel therefore claims its strip and the grid takes
            // the rest; reversing the order would let the grid lie under the buttons.
            Controls.Add(propertyGrid);
            Controls.Add(buttons);
            AcceptButton = btnSave;
            CancelButton = btnCancel;
        }

        public XmlSettings Settings
        {
            get { return (XmlSettings)propertyGrid.SelectedObject; }
            set { propertyGrid.SelectedObject = value; }
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
