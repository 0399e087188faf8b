/*
 * A WinForms control that draws itself like a combo box and opens a popup form supplied by a
 * subclass through CreateDropdown. The mouse handlers move the state field between Normal, Hot and
 * Pressed. DisplayState reports Pressed for as long as the popup is open. OnPaint uses that state
 * to draw either a themed button with a drop-down arrow or a classic sunken border with a combo
 * button. ShowDropdown shows the popup and places it on screen, and the popup's Deactivate event
 * closes it through CloseDropdown.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
	public class CustomComboBox : Control
	{
		/// <summary>
		/// Hover and press state set by the mouse handlers; DisplayState overrides it with Pressed
		/// while the popup is open.
		/// </summary>
		PushButtonState state = PushButtonState.Normal;

		/// <summary>
		/// Set only by ShowDropdown once a form was actually created, and cleared only by
		/// CloseDropdown when it is given a non-null form.
		/// </summary>
		private bool _isDroppedDown = false;

		/// <summary>
		/// The arrow button width follows the system scroll bar width, so it tracks the user's
		/// system metrics.
		/// </summary>
		private int DropdownButtonWidth
		{
			get { return SystemInformation.VerticalScrollBarWidth; }
		}

		/// <summary>
		/// Inset 3 px from each edge and kept clear of the arrow; e.g. a 100x21 client area with a
		/// 17 px arrow gives (3,3)-(80,18).
		/// </summary>
		private Rectangle FocusRect
		{
			get
			{
				Rectangle rect = ClientRectangle;
				int pad = 3;
				return Rectangle.FromLTRB(
					rect.Left + pad, rect.Top + pad,
					rect.Right - pad - DropdownButtonWidth, rect.Bottom - pad);
			}
		}

		/// <summary>
		/// Classic ButtonState used only on the non-themed path; Hot and Default have no classic
		/// counterpart, so they draw as Normal.
		/// </summary>
		private ButtonState BtnState
		{
			get
			{
				switch (DisplayState)
				{
					case PushButtonState.Normal:
					case PushButtonState.Default:
					case PushButtonState.Hot:
						return ButtonState.Normal;
					case PushButtonState.Pressed:
						return ButtonState.Pushed;
					case PushButtonState.Disabled:
						return ButtonState.Inactive;
					default:
						return ButtonState.Normal;
				}
			}
		}

		/// <summary>
		/// Grows the rectangle by pad on every side; a negative pad shrinks it.
		/// </summary>
		private Rectangle GetPaddedRect(Rectangle r, int pad)
		{
			return GetPaddedRect(r, pad, pad);
		}

		private Rectangle GetPaddedRect(Rectangle r, int hPad, int vPad)
		{
			return Rectangle.FromLTRB(r.Left - hPad, r.Top - vPad, r.Right + hPad, r.Bottom + vPad);
		}

		protected PushButtonState DisplayState
		{
			get { return _isDroppedDown ? PushButtonState.Pressed : state; }
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// The height is forced to 21 px whatever size layout asks for, while the width stays
			// free.
			Height = 21;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Rectangle rect = ClientRectangle;
			// The text runs from 1 px inside the left edge to 3 px short of the arrow button.
			Rectangle textRect = Rectangle.FromLTRB(
				rect.Left + 1, ClientRectangle.Top,
				ClientRectangle.Right - 3 - DropdownButtonWidth, ClientRectangle.Bottom);

			// Themed drawing is used only when visual styles are on and the combo box renderer is
			// supported; otherwise the classic 3D look is drawn.
			if (Application.RenderWithVisualStyles && ComboBoxRenderer.IsSupported)
			{
				// The button is drawn 1 px beyond the client area on each side, so its outer edge
				// falls outside the visible area.
				ButtonRenderer.DrawButton(e.Graphics, GetPaddedRect( ClientRectangle, 1), DisplayState);

				Rectangle rectArrow = Rectangle.FromLTRB(
					ClientRectangle.Right - DropdownButtonWidth, ClientRectangle.Top,
					ClientRectangle.Right, ClientRectangle.Bottom);

				// The arrow is drawn on a separate Graphics clipped to the arrow rectangle shrunk
				// by 1 px, which trims the arrow button's own border; it is disposed straight
				// after.
				Graphics g = CreateGraphics();
				g.SetClip(GetPaddedRect(rectArrow, -1));
				ComboBoxRenderer.DrawDropDownButton(g, rectArrow, (ComboBoxState)DisplayState);
				g.Dispose();

				TextRenderer.DrawText(e.Graphics, Text, SystemFonts.DefaultFont, textRect, SystemColors.WindowText,
					TextFormatFlags.VerticalCenter);
			}
			else
			{
				ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);

				// On the classic path the arrow is inset by the 3D border size so that it sits
				// inside the sunken border.
				Size borderSize = SystemInformation.Border3DSize;
				Rectangle arrowRect = Rectangle.FromLTRB(
					ClientRectangle.Right - DropdownButtonWidth - borderSize.Width, ClientRectangle.Top + borderSize.Height,
					ClientRectangle.Right - borderSize.Width, ClientRectangle.Bottom - borderSize.Height);

				// The interior inside the border is filled with the window colour before the arrow
				// and text are drawn over it.
				e.Graphics.FillRectangle(SystemBrushes.Window, GetPaddedRect(ClientRectangle,
					-borderSize.Width, -borderSize.Height));
				ControlPaint.DrawComboButton(e.Graphics, arrowRect, BtnState);

				Color clrText = SystemColors.WindowText;
				Color clrBk = SystemColors.Window;
				// When focused, the text is drawn with highlight colours, like a selected combo
				// box entry.
				if (Focused)
				{
					clrText = SystemColors.HighlightText;
					clrBk = SystemColors.Highlight;
				}

				TextRenderer.DrawText(e.Graphics, Text, SystemFonts.DefaultFont, textRect, clrText, clrBk,
					TextFormatFlags.VerticalCenter);
			}

			if (Focused)
			{
				ControlPaint.DrawFocusRectangle(e.Graphics, FocusRect);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// Any mouse button takes focus and sets Pressed, but only the left button opens the
			// popup.
			Focus();

			state = PushButtonState.Pressed;
			if (e.Button == MouseButtons.Left)
			{
				ShowDropdown();
			}

			Invalidate();
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);

			state = PushButtonState.Hot;

			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			state = PushButtonState.Normal;

			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			// Goes back to Hot by reusing OnMouseEnter, which also raises MouseEnter for any
			// listeners.
			OnMouseEnter(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// While the left button is held and the pointer leaves the control, a press drops back
			// to Normal through OnMouseLeave.
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				if ((!ClientRectangle.Contains(e.Location)) && state == PushButtonState.Pressed)
				{
					OnMouseLeave(e);
				}
            }
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			// F4 opens the popup, as in a standard combo box; it is ignored while the popup is
			// already open.
			if (e.KeyCode == Keys.F4 && !_isDroppedDown)
			{
				ShowDropdown();
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);

			// Only the FocusRect area is repainted, which is where the focus rectangle is drawn or
			// erased.
			Invalidate(FocusRect);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);

			Invalidate(FocusRect);
		}

		/// <summary>
		/// Runs when the popup loses activation, for example on a click elsewhere; it closes the
		/// popup and repaints so the arrow leaves Pressed.
		/// </summary>
		private void OnDropdownDeactivated(object sender, EventArgs e)
		{
			CloseDropdown(sender as Form);

			Invalidate();
		}

		/// <summary>
		/// Hook for subclasses. Returning null makes ShowDropdown do nothing and leaves the control
		/// not dropped down.
		/// </summary>
		protected virtual Form CreateDropdown()
		{
			return null;
		}

		protected void ShowDropdown()
		{
			if (!_isDroppedDown)
			{
				Form form = CreateDropdown();
				if (form != null)
				{
					// Deactivate is hooked before the popup is shown, so losing focus closes it.
					form.Deactivate += OnDropdownDeactivated;
					form.Show(this);
					// The location is applied after Show, using the form's size to choose where it
					// fits.
					form.Location = GetDropdownLocation(form);

					// Passes the top-level window handle and true to WinAPI.NcActivate.
					WinAPI.NcActivate(TopLevelControl.Handle, true);

					_isDroppedDown = true;
				}
			}
		}

		/// <summary>
		/// Places the popup below the control's left edge by default. It flips above the control (Y
		/// = -height) when it would pass the screen bottom, and right-aligns it when it would pass
		/// the screen's right edge. For example, a 150 px wide control with a 200 px popup gets X =
		/// -50.
		/// </summary>
		private Point GetDropdownLocation(Form form)
		{
			Rectangle parentBounds = Screen.FromControl(this).Bounds;
			Point parentBottom = PointToClient(new Point(parentBounds.Right, parentBounds.Bottom));
			Point location = new Point(0, Height);
			Size size = new Size(form.Width, form.Height);
			Rectangle formBounds = new Rectangle(location, size);
		    
			if (formBounds.Bottom > parentBottom.Y)
			{
				location.Y = -form.Height;
			}

			if (formBounds.Right > parentBottom.X)
			{
				location.X = Width - form.Width;
			}

			return PointToScreen(location);
        }

		/// <summary>
		/// A null form is ignored, and the dropped-down flag stays as it was.
		/// </summary>
		protected void CloseDropdown(Form form)
		{
			if (form != null)
			{
				form.Close();
				_isDroppedDown = false;
			}
		}

		public bool IsDroppedDown
		{
			get { return _isDroppedDown; }
		}
	}
}
