/*
 * Keeps one GenericColor, black by default, and raises ColorChanged only when the Color setter
 * gets a value that Equals reports as different; assigning an equal value changes neither the
 * field nor the listeners.
 */
using System;
using System.Drawing;

namespace QUAVANIA.Views.Internal.Drawing
{
	/// <summary>
	/// Holds the selected color and notifies when it changes.
	/// </summary>
    internal class ColorSelectionModel
    {
        public event System.EventHandler ColorChanged;

        public ColorSelectionModel()
            : this(GenericColor.FromColor(System.Drawing.Color.Black))
        {
        }

        public ColorSelectionModel(GenericColor color)
        {
            this._color = color;
        }

        public void OnColorChanged()
        {
            if (ColorChanged != null)
            {
                // Handlers receive null as the event arguments, so they cannot read anything from
                // them.
                ColorChanged(this, null);
            }
        }

        public GenericColor Color
        {
            set
            {
                if (!_color.Equals(value))
                {
                    this._color = value;
                    OnColorChanged();
                }
            }
            get
            {
                return this._color;
            }
        }

        private GenericColor _color;
    }
}
