/*
 * Carries the state of an update progress screen: button enable and visibility flags, two progress
 * counters, a total packet count, bar color and style, and a status message. It computes nothing.
 * Every setter hands the new value and the property name to the base class Set helper, so whatever
 * drives the update writes these values and a bound view reads them.
 */
using System.Drawing;

namespace CalvaVo.FieldSoftware.LCDRegister.Model
{
	public class EndPointUpdaterViewModel : SynchronizedBaseEntity
	{
		private bool cancelButtonEnable;
		private bool cancelButtonVisible;
		private bool closeButtonEnable;
		private bool closeButtonVisible;
		/// <summary>
		/// Progress, TotalProgress and TotalPacketCount are independent fields. Nothing here keeps
		/// them consistent with each other or within a range, so the code that sets them must do
		/// so.
		/// </summary>
		private int progress;
		private Color progressBarColor;
		private string progressBarStyle;
		private string statusMessage;
		private int totalPacketCount;
		private int totalProgress;

		public bool CancelButtonEnable
		{
			get { return this.cancelButtonEnable; }
			set { this.Set(ref this.cancelButtonEnable, value, "CancelButtonEnable"); }
		}

		public bool CancelButtonVisible
		{
			get { return this.cancelButtonVisible; }
			set { this.Set(ref this.cancelButtonVisible, value, "CancelButtonVisible"); }
		}

		public bool CloseButtonEnable
		{
			get { return this.closeButtonEnable; }
			set { this.Set(ref this.closeButtonEnable, value, "CloseButtonEnable"); }
		}

		public bool CloseButtonVisible
		{
			get { return this.closeButtonVisible; }
			set { this.Set(ref this.closeButtonVisible, value, "CloseButtonVisible"); }
		}

		public int Progress
		{
			get { return this.progress; }
			set { this.Set(ref this.progress, value, "Progress"); }
		}

		public Color ProgressBarColor
		{
			get { return this.progressBarColor; }
			set { this.Set(ref this.progressBarColor, value, "ProgressBarColor"); }
		}

		public string ProgressBarStyle
		{
			get { return this.progressBarStyle; }
			set { this.Set(ref this.progressBarStyle, value, "ProgressBarStyle"); }
		}
		
		public string StatusMessage
		{
			get { return this.statusMessage; }
			set { this.Set(ref this.statusMessage, value, "StatusMessage"); }
		}

		public int TotalProgress
		{
			get { return this.totalProgress; }
			set { this.Set(ref this.totalProgress, value, "TotalProgress"); }
		}

		public int TotalPacketCount
		{
			get { return this.totalPacketCount; }
			set { this.Set(ref this.totalPacketCount, value, "TotalPacketCount"); }
		}
	}
}
