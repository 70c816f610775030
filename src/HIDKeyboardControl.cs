/*
 * Finds which configured HID keyboard is attached, then reads or switches its backlight through
 * Keyboard_Core's KeyboardControl. A single shared instance loads the machine list once from
 * HIDKbdInfo.xml beside the assembly, and only after the file passes trust validation. It then
 * probes each entry for a connected device. Every backlight call copies the chosen entry's vendor,
 * product and HID usage values into a HidKbdData and passes it to KeyboardControl. The call
 * returns InvalidOption when no keyboard was found or anything throws. Reading HidKeyboardMachine
 * re-runs the probe, so the chosen keyboard can change between calls.
 */
namespace ThinkKeyboardAddin
{
    using System;
    using System.IO;
	using System.Xml.Serialization;  
	using Keyboard_Core;
	using ThinkKeyboardAddin.PayloadTypes;
	using Evritra.CertificateValidation;

	public class HIDKeyboardControl
	{
		/// <summary>
		/// Volatile so that other threads see the fully constructed instance once the first null
		/// check in Instance finds it set.
		/// </summary>
		private static volatile HIDKeyboardControl instance;
		private static readonly object SyncRoot = new object();
		private bool _bInitHidKeyboard;
		private HIDKbdMachineList _hidKbdMachineList;
		private HIDKbdMachine _hidKbdMachine;
		private readonly string _hidKBDMachinesCfgFileName = "HIDKbdInfo.xml";
		private readonly string _vendorIdPrefix = "VID_";
		private readonly string _productIdPrefix = "PID_";
		private KeyboardControl _kbdControl;

		public static HIDKeyboardControl Instance
		{
			get
			{
				if (instance == null)
				{
					lock (SyncRoot)
					{
						// Checked again under the lock because another thread may have created the
						// instance while this one waited.
						if (instance == null)
							instance = new HIDKeyboardControl();
					}
				}

				return instance;
			}
		}

		/// <summary>
		/// Not a plain getter: each read clears and re-selects the keyboard. A device attached or
		/// removed after start-up is picked up here, and the backlight methods then act on the new
		/// choice.
		/// </summary>
		public bool HidKeyboardMachine
		{
			get
			{
				///Always Initialize while querying
				_bInitHidKeyboard = Initialize();

				return _bInitHidKeyboard;
			}
		}

		private HIDKeyboardControl()
		{
			_kbdControl = new KeyboardControl();

			// If the config fails to load or validate, the list stays null and no probe finds a
			// keyboard, so every backlight method returns InvalidOption. Later HidKeyboardMachine
			// reads also return false, since the file is not read again.
			if (Load())
			{
				_bInitHidKeyboard = Initialize();
			}
		}

		public ErrorCodeType GetKeyboardBackLightStatus(out int nStatus)
		{
			ErrorCodeType returnValue = ErrorCodeType.InvalidOption;
			nStatus = 0;

			if (!_bInitHidKeyboard)
			{
				return returnValue;
			}

			try
			{
				// The get and set usage pairs are both copied even for a read, so KeyboardControl
				// always receives the whole entry.
				HidKbdData tpkbd = new HidKbdData();
				tpkbd.strVendorId = _hidKbdMachine.VendorId;
				tpkbd.strProductId = _hidKbdMachine.ProductId;
				tpkbd.GetHidUsagePage = _hidKbdMachine.GetBacklightSetting.UsagePage;
				tpkbd.GetHidUsage = _hidKbdMachine.GetBacklightSetting.Usage;
				tpkbd.SetHidUsagePage = _hidKbdMachine.SetBacklightSetting.UsagePage;
				tpkbd.SetHidUsage = _hidKbdMachine.SetBacklightSetting.Usage;
				// The integer from KeyboardControl is cast straight to ErrorCodeType, so the
				// reported member is whichever one has that number.
				returnValue = (ErrorCodeType)_kbdControl.GetKeyboardBackLightStatus(ref nStatus, tpkbd);				
			}
			catch (Exception)
			{
				returnValue = ErrorCodeType.InvalidOption;
			}
			

			return returnValue;
		}

		public ErrorCodeType GetKeyboardBackLightLevel(out int level)
		{
			ErrorCodeType returnValue = ErrorCodeType.InvalidOption;
			level = 0;

			if (!_bInitHidKeyboard)
			{
				return returnValue;
			}

			// The level comes from the config file, not from the device. It is matched to a
			// BacklightMaxLevelType name without regard to case, and the enum's number is
			// reported. A missing or empty Level, or a keyboard that another request's Initialize
			// has just cleared, returns InvalidOption with level 0.
			BacklightMaxLevelType kbLevel = BacklightMaxLevelType.NoCapability;
			HIDKbdMachine hidKbdMachine = _hidKbdMachine;
			if (hidKbdMachine != null && !string.IsNullOrEmpty(hidKbdMachine.Level))
			{
				kbLevel = (BacklightMaxLevelType)Enum.Parse(typeof(BacklightMaxLevelType), hidKbdMachine.Level, true);
				level = (int)kbLevel;
				returnValue = ErrorCodeType.Success;
			}

			return returnValue;
		}

		public ErrorCodeType SetKeyboardBackLightStatus(int nStatus)
		{
			ErrorCodeType returnValue = ErrorCodeType.InvalidOption;
			if (!_bInitHidKeyboard)
			{
				return returnValue;
			}

			try
			{
				HidKbdData tpkbd = new HidKbdData();
				tpkbd.strVendorId = _hidKbdMachine.VendorId;
				tpkbd.strProductId = _hidKbdMachine.ProductId;
				tpkbd.GetHidUsagePage = _hidKbdMachine.GetBacklightSetting.UsagePage;
				tpkbd.GetHidUsage = _hidKbdMachine.GetBacklightSetting.Usage;
				tpkbd.SetHidUsagePage = _hidKbdMachine.SetBacklightSetting.UsagePage;
				tpkbd.SetHidUsage = _hidKbdMachine.SetBacklightSetting.Usage;
				returnValue = (ErrorCodeType)_kbdControl.SetKeyboardBackLightStatus(nStatus, tpkbd);				
			}
			catch(Exception)
			{
				returnValue = ErrorCodeType.InvalidOption;
			}

			return returnValue;
		}

		private bool Load()
		{
			bool returnValue = false;
			try
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(HIDKbdMachineList));
				// The config is looked up in the assembly's own folder, not the working directory.
				string keyboardCfg=KeyboardHelper.AssemblyDirectory + "\\" + _hidKBDMachinesCfgFileName;
				XMLFileValidator xmlFileValidator = new XMLFileValidator();
				// Any trust status other than Pass skips deserialization and leaves Load returning
				// false.
				if (xmlFileValidator.GetTrustStatus(keyboardCfg) == TrustStatus.Pass)
				{

					using (StreamReader sr = new StreamReader(keyboardCfg))
					{
						HIDKbdMachineList hidKbdMachineList = (HIDKbdMachineList)xmlSerializer.Deserialize(sr);
						if (hidKbdMachineList != null)
						{
							_hidKbdMachineList = hidKbdMachineList;
							returnValue = true;
						}
					}
				}
			}
			catch(Exception)
			{
                returnValue = false;
			}

			return returnValue;
			
		}

		private bool Initialize()
		{
			bool returnValue = false;
			// Cleared first so that a failed or empty probe leaves no stale keyboard from an
			// earlier call.
			_hidKbdMachine = null;
			try
			{
				if (_hidKbdMachineList != null)
				{
					// Entries are tried in file order, and the first one reported connected wins.
					// For example, with entries A then B where only B is attached, B is chosen. An
					// exception anywhere in the probe is caught and reported as false.
					foreach (var machine in _hidKbdMachineList.Items)
					{
						HidKbdData tpkbd = new HidKbdData();
						tpkbd.strVendorId = machine.VendorId;
						tpkbd.strProductId = machine.ProductId;
						
						if (_kbdControl.IsHidKBDConnected(tpkbd))
						{
							_hidKbdMachine = machine;
							break;
						}
					}
					returnValue = _hidKbdMachine != null;

				}
			}
			catch(Exception)
			{
				returnValue = false;
			}

			return returnValue;
		}
	}
}
