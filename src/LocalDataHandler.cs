/*
 * Stores one serialized object per file under the app's persistent data folder, encrypted with DES
 * on the way to and from disk. SaveFile serializes through an encrypting stream, and LoadFile
 * reverses this while SavedTypeBinder limits deserialization to the requested type and the types
 * its serializable fields reach. Both methods must use the same key and IV, or a saved file cannot
 * be read back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using JsonFx.Json;

public class LocalDataHandler
{
    private string _filePath;

    public LocalDataHandler(string fileName)
    {
        Debug.Log(string.Format("INIT {0}", fileName));
        // Each instance works on this single file.
        _filePath = string.Format("{0}/{1}", Application.persistentDataPath, fileName);
    }

    public bool FileExists
    {
        get
        {
            return File.Exists(_filePath);
        }
    }

    /// <summary>
    /// Copies the whole stream in 16 KB chunks until Read returns 0, then returns the collected
    /// bytes.
    /// </summary>
    public static byte[] ReadFully(Stream input)
    {
        byte[] buffer = new byte[16 * 1024];
        using(MemoryStream m = new MemoryStream())
        {
            int n;
            while((n = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                m.Write(buffer, 0, n);
            }

            return m.ToArray();
        }
    }

    public void SaveFile<T>(T data)
    {
        // FileMode.Create replaces any existing file with the new contents.
        FileStream fileStream = new FileStream(_filePath, FileMode.Create, FileAccess.Write);
        BinaryFormatter bf = new BinaryFormatter();

        // encrypt filestream
        DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
        cryptic.Key = ASCIIEncoding.ASCII.GetBytes("CHANGEME");
        cryptic.IV = ASCIIEncoding.ASCII.GetBytes("CHANGEME");

        CryptoStream cryptoStream = new CryptoStream(fileStream, cryptic.CreateEncryptor(), CryptoStreamMode.Write);

        // serialize the data
        bf.Serialize(cryptoStream, data);

        // close the crypto stream
        cryptoStream.Close();

        // close the file stream
        fileStream.Close();
    }

    public T LoadFile<T>()
    {
        // load file
        if(!FileExists)
        {
            // A missing file and a zero-length file both return default(T), which is null for
            // reference types such as arrays.
            return default(T);
        }

        // open the filestream
        FileStream fileStream = new FileStream(_filePath, FileMode.Open, FileAccess.Read);

        // check if empty
        if(fileStream.Length == 0)
        {
            fileStream.Close();
            return default(T);
        }

        // decryption
        DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
        cryptic.Key = ASCIIEncoding.ASCII.GetBytes("CHANGEME");
        cryptic.IV = ASCIIEncoding.ASCII.GetBytes("CHANGEME");

        // declare crypto stream
        CryptoStream cryptoStream = new CryptoStream(fileStream, cryptic.CreateDecryptor(), CryptoStreamMode.Read);

        BinaryFormatter bf = new BinaryFormatter();
        // The binder rejects any type outside those allowed for T, which makes Deserialize throw.
        bf.Binder = new SavedTypeBinder(typeof(T));
        T loadData;
        try
        {
            // An exception from decryption or deserialization still closes the file in the finally
            // block and then reaches the caller.
            loadData = (T)bf.Deserialize(cryptoStream);
        }
        finally
        {
            // close filestream, also when the file cannot be read
            fileStream.Close();
        }

        return loadData;
    }

    public void DeleteFile()
    {
        if(File.Exists(_filePath))
        {
            File.Delete(_filePath);
        }
    }

    // only binds the stored type and the types reachable through its serialized fields
    private sealed class SavedTypeBinder : SerializationBinder
    {
        private readonly HashSet<Type> _allowed = new HashSet<Type>();

        public SavedTypeBinder(Type root)
        {
            Collect(root);
        }

        /// <summary>
        /// Walks the type graph depth-first through array element types, generic arguments and
        /// every instance field not marked NonSerialized. HashSet.Add returns false for a type
        /// already seen, which ends the recursion on repeated or self-referencing types. For
        /// Setting[] the set gains Setting[], Setting and String, plus whatever String's own fields
        /// reach.
        /// </summary>
        private void Collect(Type type)
        {
            if(type == null || !_allowed.Add(type))
            {
                return;
            }

            if(type.HasElementType)
            {
                Collect(type.GetElementType());
            }

            if(type.IsGenericType)
            {
                foreach(Type arg in type.GetGenericArguments())
                {
                    Collect(arg);
                }
            }

            foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if(!field.IsNotSerialized)
                {
                    Collect(field.FieldType);
                }
            }
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only the simple assembly name is compared, so a version or culture difference in the
            // stored name still matches.
            string simpleAssemblyName = new AssemblyName(assemblyName).Name;
            foreach(Type type in _allowed)
            {
                if(type.FullName == typeName && type.Assembly.GetName().Name == simpleAssemblyName)
                {
                    return type;
                }
            }

            // Any other type name aborts the load with this exception.
            throw new SerializationException(string.Format("Unexpected type in settings file: {0}", typeName));
        }
    }
}
