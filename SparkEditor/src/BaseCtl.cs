/*
 * A UserControl base that declares value, state and control-key events; of the three, only the
 * state event is raised here, through StateWasChanged.
 */
using System;
using System.Windows.Forms;

namespace SparkEditor
{
	public class BaseCtl : System.Windows.Forms.UserControl
	{
		public delegate void ValueChangedHandler(object sender, ValueEventArgs objArgs);
		public delegate void StateChangedHandler(object sender, StateEventArgs objArgs);
		public delegate void ControlKeyHandler(object sender, KeyEventArgs objArgs);

		#region Events
		public event StateChangedHandler StateChanged;
		public event ValueChangedHandler ValueChanged;
		public event ControlKeyHandler ControlKeyPressed;
		#endregion
		
		/// <summary>
		/// The null check skips raising when nobody subscribed, and exceptions thrown by
		/// StateChanged handlers are caught and traced here instead of reaching the caller.
		/// </summary>
		public void StateWasChanged()
		{
			try
			{
				if (StateChanged != null)
					StateChanged(this, new StateEventArgs());
			}
			catch(Exception ex){Tracing.TraceException(ex);}
		}
	}
}
