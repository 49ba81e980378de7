/*
 * Wraps one RegistryKey under a chosen hive and gives typed reads and writes of its values.
 * Factory methods pick the hive, and the constructor opens the subkey, creating it on request. A
 * failed open leaves the key null, which Valid reports, and Dispose or Close releases it.
 */
using System;
using Microsoft.Win32;

namespace InstallUtils
{
   /// <summary>
   /// The value methods use the key without a null check, so callers should test Valid first and
   /// must not use the object after Close.
   /// </summary>
   public class RegistryFolder : IDisposable
   {
      private RegistryKey key;

      /// <summary> Returns a RegistryFolder object for the specified name under HKLM, creating it if requested. </summary>
      public static RegistryFolder FolderFromLocalMachine(string name, bool writeable = true, bool create = true)
      {
         return new RegistryFolder(name, writeable, create);
      }

      /// <summary> Returns a RegistryFolder object for the specified name under HKCR, creating it if requested. </summary>
      public static RegistryFolder FolderFromClasses(string name, bool writeable = true, bool create = true)
      {
         return new RegistryFolder(Registry.ClassesRoot, name, writeable, create);
      }

      /// <summary> Returns a RegistryFolder object for the specified name under HKCU, creating it if requested. </summary>
      public static RegistryFolder FolderFromUser(string name, bool writeable = true, bool create = true)
      {
         return new RegistryFolder(Registry.CurrentUser, name, writeable, create);
      }

      /// <summary> Returns a RegistryFolder object for the specified name under HKCC, creating it if requested. </summary>
      public static RegistryFolder FolderFromConfig(string name, bool writeable = true, bool create = true)
      {
         return new RegistryFolder(Registry.CurrentConfig, name, writeable, create);
      }

      /// <summary> Don't use this: Use FolderFromLocalMachine instead</summary>
      protected RegistryFolder(string name, bool writeable = true, bool create = true)
         : this(Registry.LocalMachine, name, writeable, create)
      {
      }

      /// <summary>
      /// Tries OpenSubKey with the requested access, then creates the key only when it is missing
      /// and create is set; CreateSubKey opens it writable even if writeable was false. Any
      /// exception leaves the key null instead of throwing.
      /// </summary>
      private RegistryFolder(RegistryKey baseKey, string name, bool writeable= true, bool create = true)
      {
         try
         {
            key = baseKey.OpenSubKey(name, writeable);
            if ((key == null) & create)
            {
               key = baseKey.CreateSubKey(name);
            }
         }
         catch (Exception)
         {
            key = null;
         }
      }

      public void Dispose()
      {
         Close();
      }

      public void Close()
      {
         // Setting the key to null makes a repeated Close or Dispose do nothing.
         if (key != null)
         {
            key.Close();
            key = null;
         }
      }

      public void Save()
      {
         // Flush forces pending changes to disk; written values are visible without it.
         key.Flush();
      }

      public void DeleteSubFolder(string name, bool isTree = true)
      {
         if (isTree)
         {
            // The false argument means a missing subkey is not an error.
            key.DeleteSubKeyTree(name, false);
         }
         else
         {
            key.DeleteSubKey(name, false);
         }
      }

      public bool Valid
      {
         get { return key != null; }
      }

      public string GetString(string name, string defVal = "")
      {
         // The result is cast to string, so a DWORD stored under the name throws
         // InvalidCastException.
         return (string)key.GetValue(name, defVal);
      }

      public void SetString(string name, string value)
      {
         key.SetValue(name, value, RegistryValueKind.String);
      }

      public bool GetBool(string name, bool defVal)
      {
         // Only the exact string "1" reads as true; a missing value becomes "1" or "0" from
         // defVal, so it returns defVal.
         return string.CompareOrdinal(GetString(name, defVal ? "1" : "0"), "1") == 0;
      }

      public void SetBool(string name, bool value)
      {
         SetString(name, value ? "1" : "0");
      }

      public int GetInt(string name, int defVal)
      {
         // Accepts a string value that parses ("42" gives 42) or a DWORD; unparsable strings and
         // other value kinds return defVal.
         object o = key.GetValue(name);
         int result = defVal;
         if (o != null)
         {
            if (o is string)
            {
               if (!int.TryParse(o.ToString(), out result))
               {
                  result = defVal;
               }
            }
            else if (o is int)
            {
               result = (int)o;
            }
         }
         return result;
      }

      public void SetInt(string name, int value)
      {
         key.SetValue(name, value, RegistryValueKind.DWord);
      }

      public string DefaultString
      {
         get
         { return GetDefaultString(""); }
      }

      public string GetDefaultString(string defValue)
      {
         // A null name addresses the key's default (unnamed) value.
         return GetString(null, defValue);
      }

      public void SetDefault(string value)
      {
         // Without a kind, SetValue infers one from the type, so a string is stored as a String
         // value.
         key.SetValue(null, value);
      }

      public void DeleteValue(string name)
      {
         // The false argument means deleting a missing value is not an error.
         key.DeleteValue(name, false);
      }
   }
}
