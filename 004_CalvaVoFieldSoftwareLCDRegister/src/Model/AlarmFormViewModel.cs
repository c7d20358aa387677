/*
 * Holds one alarm byte as separate bool properties for form binding, plus a ClearEnable flag that
 * the byte never touches. Update splits the byte bit by bit and assigns each flag through the base
 * class Set helper, given the property name. The byte constructor just runs Update, while the
 * parameterless one leaves every flag false.
 */
namespace CalvaVo.FieldSoftware.LCDRegister.Model
{
	public class AlarmFormViewModel : SynchronizedBaseEntity
	{
		private bool clearEnable;
		private bool editEnabled;
		private bool encoderRemoval;
		private bool endOfLife;
		private bool leakAlarm;
		private bool noUsage;
		private bool programmed;
		private bool reverseFlow;
		private bool tamper;
		private bool temperature;

		public AlarmFormViewModel()
		{
		}

		public AlarmFormViewModel(byte alarmStatus)
		{
			Update(alarmStatus);
		}

		/// <summary>
		/// Each bit maps to one flag, lowest first: 1 EncoderRemoval, 2 Temperature, 4 EndOfLife, 8
		/// NoUsage, 16 ReverseFlow, 32 LeakAlarm, 64 Programmed, 128 Tamper. Every flag is
		/// rewritten on each call, so 0x21 (33) sets EncoderRemoval and LeakAlarm and clears the
		/// other six.
		/// </summary>
		public void Update(byte alarmStatus)
		{
			this.EncoderRemoval = (alarmStatus & 1) == 1 ? true : false;
			this.Temperature = (alarmStatus & 2) == 2 ? true : false;
			this.EndOfLife = (alarmStatus & 4) == 4 ? true : false;
			this.NoUsage = (alarmStatus & 8) == 8 ? true : false;
			this.ReverseFlow = (alarmStatus & 16) == 16 ? true : false;
			this.LeakAlarm = (alarmStatus & 32) == 32 ? true : false;
			this.Programmed = (alarmStatus & 64) == 64 ? true : false;
			this.Tamper = (alarmStatus & 128) == 128 ? true : false;
		}

		public bool ClearEnable
		{
			get { return this.clearEnable; }
			set { this.Set(ref this.clearEnable, value, "ClearEnable"); }
		}

		public bool EncoderRemoval
		{
			get { return this.encoderRemoval; }
			set { this.Set(ref this.encoderRemoval, value, "EncoderRemoval"); }
		}

		public bool EndOfLife
		{
			get { return this.endOfLife; }
			set { this.Set(ref this.endOfLife, value, "EndOfLife"); }
		}

		public bool LeakAlarm
		{
			get { return this.leakAlarm; }
			set { this.Set(ref this.leakAlarm, value, "LeakAlarm"); }
		}

		public bool NoUsage
		{
			get { return this.noUsage; }
			set { this.Set(ref this.noUsage, value, "NoUsage"); }
		}

		public bool Programmed
		{
			get { return this.programmed; }
			set { this.Set(ref this.programmed, value, "Programmed"); }
		}

		public bool ReverseFlow
		{
			get { return this.reverseFlow; }
			set { this.Set(ref this.reverseFlow, value, "ReverseFlow"); }
		}

		public bool Tamper
		{
			get { return this.tamper; }
			set { this.Set(ref this.tamper, value, "Tamper"); }
		}

		public bool Temperature
		{
			get { return this.temperature; }
			set { this.Set(ref this.temperature, value, "Temperature"); }
		}
	}
}
