/*
 * Static helpers that locate the folder the add-in assembly was loaded from and read values under
 * HKEY_LOCAL_MACHINE.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace ThinkKeyboardAddin
{
	public class KeyboardHelper
	{
		public static string AssemblyDirectory
		{
			get
			{
				// CodeBase is a URI, so escapes such as %20 are decoded back to characters before
				// the file name is stripped to leave the folder.
				UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
				return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
			}
		}

		/// <summary>
		/// Reads from the 64-bit registry view regardless of process bitness. It returns false only
		/// when an exception is thrown. A missing key or value still returns true with regValue
		/// empty, so callers need to check the string as well.
		/// </summary>
		public static bool ReadRegistryValue(string registryNode, string registryKey, out string regValue)
		{
			bool returnValue = true;
			RegistryKey key = null;

			regValue = string.Empty;

			try
			{
				RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
				
				if (baseKey != null)
				{
					key = baseKey.OpenSubKey(registryNode);
				
					if (key != null)
					{
						var val = key.GetValue(registryKey);
				
						if (val != null)
						{
							regValue = val.ToString();
						}
					}
				}
				if (key != null)
					key.Close();
			}
			catch (Exception)
			{
				if (key != null)
					key.Close();
				returnValue = false;
			}
		
			return returnValue;
		}

		/// <summary>
		/// Uses Registry.LocalMachine, which follows the process's own registry view rather than
		/// forcing the 64-bit one, and turns any exception into false.
		/// </summary>
		public static bool IsRegistryValueAvailable(string registryNode, string registryKey)
		{
			try
			{
				using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(registryNode))
				{
					if (rk != null)
					{
						if (rk.GetValue(registryKey) != null)
							return true;
					}
				}
			}
			catch (Exception)
			{
			}
			return false;
		}
	}

}
