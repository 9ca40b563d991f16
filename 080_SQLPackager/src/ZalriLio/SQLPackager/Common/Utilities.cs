/*
 * Static helpers for binary serialization to and from byte arrays, an error message box, a static
 * list of temporary files deleted on request, per-user registry values under one fixed subkey, DES
 * encryption of strings, and picking an unused numbered file or folder name. The temporary file
 * list is the only state the methods share: AddTemporaryFileToBeDeletedOnExit fills it and
 * DeleteTemporaryFiles walks it. EncryptString and DecryptString are inverses because both build
 * DES with the same key and IV. SerializeObject and DeserializeObject pair up the same way through
 * BinaryFormatter.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Collections;

using Microsoft.Win32;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;

namespace ZalriLio.SQLPackager.Common
{
	/// <summary>
	/// EditorBrowsable(Never) hides the class and the marked members from IntelliSense in other
	/// assemblies but does not restrict access to them.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Utilities
	{
		/// <summary>
		/// Returns the BinaryFormatter form of the whole object graph; Serialize throws if a type
		/// in the graph is not serializable, and ToArray copies all of the stream regardless of its
		/// position.
		/// </summary>
		internal static byte[] SerializeObject(object o)
		{
			BinaryFormatter b = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            
            b.Serialize(ms, o);

            byte[] inputBuffer = ms.ToArray();
            return inputBuffer;

		}

		internal static object DeserializeObject(byte[] inputBuffer)
		{
            BinaryFormatter b = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            
            ms.Write(inputBuffer, 0, inputBuffer.Length);
            // Writing leaves the position at the end, so the stream is rewound; without this,
            // Deserialize would find no data and throw.
            ms.Seek(0, SeekOrigin.Begin);

            object o =  b.Deserialize(ms);
            return o;
		}

        public static void ShowErrorMessageBox(string message)
        {
            MessageBox.Show(message, "SQL Packager", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        
  
        #region Temporary File Deletes

        /// <summary>
        /// Paths are only ever added, never removed, so a second DeleteTemporaryFiles call tries
        /// the same paths again.
        /// </summary>
        private static readonly ArrayList deleteTemporaryFiles = new ArrayList();

        public static void AddTemporaryFileToBeDeletedOnExit(string fileName)
        {
            deleteTemporaryFiles.Add(fileName);
        }

        public static void DeleteTemporaryFiles()
        {
            // Each delete is tried on its own, and a failure such as a file still in use is
            // swallowed so the remaining paths are still attempted.
            foreach (string fileName in deleteTemporaryFiles)
            {
                try
                {
                    File.Delete(fileName);
                }
                catch
                {}
            }
        }
        #endregion Temporary File Deletes

        #region Registry Helper Functions
        
        /// <summary>
        /// CreateSubKey opens the subkey under HKEY_CURRENT_USER if it exists and creates it
        /// otherwise, so the first write needs no setup.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void SetRegistryEntry(string valueName, object obj)
        {
            RegistryKey current_user = Registry.CurrentUser;
            RegistryKey plugin_key = current_user.CreateSubKey("Software\\ZalriLio\\SQL Packager 6");
            plugin_key.SetValue(valueName, obj);
            plugin_key.Close();
        }
        
        /// <summary>
        /// Returns null both when the subkey has never been created and when the value name is
        /// absent, so callers must check for null before casting.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static object GetRegistryEntry(string valueName)
        {
            object obj = null;

            RegistryKey current_user = Registry.CurrentUser;
            RegistryKey plugin_key = current_user.OpenSubKey("Software\\ZalriLio\\SQL Packager 6");
            
            if(plugin_key != null)
            {
                obj = plugin_key.GetValue(valueName);
                plugin_key.Close();
            }
            
            return obj;
        }

        #endregion Registry Helper Functions

        #region DES Helper Functions

        /// <summary>
        /// Encrypts the UTF-8 bytes with the provider's default CBC mode and PKCS7 padding, so the
        /// output length is the next multiple of 8 above the input length: 5 bytes become 8, and 8
        /// bytes become 16.
        /// </summary>
        internal static byte[] EncryptString(string input)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();

			// DecryptString sets this same Key and IV, and changing either in only one method
			// makes existing ciphertext unreadable.
			DES.Key = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xab, 0xcd, 0xef };
			DES.IV = new byte[] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xab, 0xcd, 0xef };
			
            // Open the stream used to encrypt to
            MemoryStream msEncrypt = new MemoryStream();

            // Now create the cryptostream to encrypt to
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, DES.CreateEncryptor(), CryptoStreamMode.Write);

            // Convert the string to a byte array
            byte [] bytesToEncrypt = Encoding.UTF8.GetBytes(input);
            
            // Write the byte array
            csEncrypt.Write(bytesToEncrypt, 0, bytesToEncrypt.Length);
            // Pads and writes the last block; without it the final partial block would be missing
            // from the result.
            csEncrypt.FlushFinalBlock();
            
            //Get bytes to return
            byte[] encryptBytes = new Byte[msEncrypt.Length];
            // Writing left the position at the end, so it is rewound before the ciphertext is
            // copied out.
            msEncrypt.Seek(0,SeekOrigin.Begin);
            msEncrypt.Read(encryptBytes,0,(int)msEncrypt.Length);
            msEncrypt.Close();
            
			return encryptBytes;
        }
  
        /// <summary>
        /// Inverse of EncryptString: pushes the ciphertext through a DES decryptor into a memory
        /// stream and decodes the result as UTF-8.
        /// </summary>
        internal static string DecryptString(byte[] encryptBytes)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();  

			DES.Key = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xab, 0xcd, 0xef };
			DES.IV = new byte[] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xab, 0xcd, 0xef };

		    // Open the stream used to decrypt to
            MemoryStream msDecrypt = new MemoryStream();

            // Now create the cryptostream to decrypt to
            CryptoStream csDecrypt = new CryptoStream(msDecrypt, DES.CreateDecryptor(), CryptoStreamMode.Write);
            
            // Write the encrypted byte array
            csDecrypt.Write(encryptBytes, 0, encryptBytes.Length);
            // Strips the padding and writes the last block; it throws CryptographicException when
            // the length is not a multiple of 8 or the padding is invalid, as is usual for data
            // not made by EncryptString.
            csDecrypt.FlushFinalBlock();
            
            //Get decrypted byte array
            byte[] outputBytes = new Byte[msDecrypt.Length];
            msDecrypt.Seek(0,SeekOrigin.Begin);
            msDecrypt.Read(outputBytes,0,(int)msDecrypt.Length);
  
            //Convert to string
            string outString = Encoding.UTF8.GetString(outputBytes);
            
            msDecrypt.Close();
            
            return outString;
        }
        #endregion DES Helper Functions

        #region Unique Folder/File Name
        /// <summary>
        /// Returns only an unused folder name, not a full path; folder must exist or GetDirectories
        /// throws. Example: "Backup3" with subfolders "Backup" and "Backup1" trims to "Backup",
        /// tries Backup and Backup1, and returns "Backup2".
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static string GetUniqueFolderName(string folder, string folderName)
        {
            string baseFolderName = folderName;

            // first remove the trailing numbers
		    baseFolderName = baseFolderName.TrimEnd(new char[]{'0', '1', '2', '3', '4', '5', '6', '7', '8', '9'});
		    
            // now search any sub-folders with the baseFolderName to get all numbered sub-folders
            string result = string.Empty;
            string[] subFolders = Directory.GetDirectories(folder, baseFolderName + "*");
            // The comparison ignores case, so an existing "backup1" also blocks "Backup1".
            System.Collections.Hashtable numbersInFolders = new System.Collections.Hashtable(StringComparer.OrdinalIgnoreCase);
            foreach (string subFolder in subFolders)
		    {
                // Keeps only the last path segment so stored entries match the bare names built
                // below; this depends on backslash separators.
                int index = subFolder.LastIndexOf("\\");
                if (index != -1)
                {
                    string temp = subFolder.Substring(index + 1);

                    // store the name of the folder in the hastable.
                    numbersInFolders.Add(temp, null);
                }
            }

            // now find a free number.
            string number = string.Empty;
            // i = 0 tries the bare base name, then 1, 2 and so on until a name is free; the loop
            // ends because the listing is finite.
            for (int i = 0; ; i++)
            {
                if (i > 0)
                {
                    number = Convert.ToString(i);
                }

                result = baseFolderName + number;
                if (!numbersInFolders.ContainsKey(result))
                {
                    break;
                }
            }

            return result;
        }
        
        /// <summary>
        /// Same search for files, keeping the extension: "report2.sql" with "report.sql" present
        /// returns "report1.sql". The pattern includes the extension, so files of other types do
        /// not use up a number.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static string GetUniqueFileName(string folder, string fileName)
        {
            string baseFileName = Path.GetFileNameWithoutExtension(fileName);
            string extension = Path.GetExtension(fileName);

            // first remove the trailing numbers
	        baseFileName = baseFileName.TrimEnd(new char[]{'0', '1', '2', '3', '4', '5', '6', '7', '8', '9'});

            // now search any files with the baseFileName to get all numbered files
            string result = string.Empty;
            string[] files = Directory.GetFiles(folder, baseFileName + "*" + extension);
            System.Collections.Hashtable numbersInFiles = new System.Collections.Hashtable(StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                int index = file.LastIndexOf("\\");
                if (index != -1)
                {
                    string temp = file.Substring(index + 1);

                    // store the name of the file in the hastable
                    numbersInFiles.Add(temp, null);
                }
            }

            // now find a free number.
            string number = string.Empty;
            for (int i = 0; ; i++)
            {
                if (i > 0)
                {
                    number = Convert.ToString(i);
                }

                // The number goes between the trimmed base name and the extension.
                result = baseFileName + number + extension;
                if (!numbersInFiles.ContainsKey(result))
                {
                    break;
                }
            }

            return result;
        }
        #endregion Unique Folder/File Name
	}
}
