/*
 * Holds the player's key assignments, with their defaults, and stores them in keybindings.dat
 * under Application.persistentDataPath. Load deserializes the file through a binder that allows
 * only Keybindings and KeyCode, fills an unset rotate key with the right mouse button, and returns
 * defaults if there is no file or any error occurs. Save writes a fresh copy holding the current
 * keys.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable()]
public class Keybindings
{
    public KeyCode pickup = KeyCode.Mouse0;
    public KeyCode rotate = KeyCode.Mouse1;
    public KeyCode forward = KeyCode.W;
    public KeyCode backward = KeyCode.S;
    public KeyCode left = KeyCode.A;
    public KeyCode right = KeyCode.D;
    public KeyCode jump = KeyCode.Space;
    public KeyCode sprint = KeyCode.LeftShift;
    public KeyCode slowDown = KeyCode.Q;
    public KeyCode speedUp = KeyCode.E;

    private class KeybindingsBinder : SerializationBinder
    {
        /// <summary>
        /// Any type name other than these two throws, which Load catches so that defaults are used.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(Keybindings).FullName)
                return typeof(Keybindings);
            if (typeName == typeof(KeyCode).FullName)
                return typeof(KeyCode);

            throw new SerializationException("Unexpected type in keybindings file: " + typeName);
        }
    }

    public static Keybindings Load()
    {
        string fullPath = Path.Combine(Application.persistentDataPath, "keybindings.dat");

        try
        {
            if (File.Exists(fullPath))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new KeybindingsBinder();
                using FileStream saveFile = File.Open(fullPath, FileMode.Open);
                Keybindings loaded = (Keybindings)formatter.Deserialize(saveFile);

                // A rotate key stored as None is replaced with the right mouse button.
                if (loaded.rotate == KeyCode.None)
                    loaded.rotate = KeyCode.Mouse1;

                saveFile.Close();

                return loaded;
            }
        }
        catch (Exception)
        {
            Debug.LogError("Failed to load keybindings");
        }

        return new Keybindings();
    }

    public void Save()
    {
        BinaryFormatter formatter = new BinaryFormatter();
        FileStream saveFile = File.Open(Path.Combine(Application.persistentDataPath, "keybindings.dat"), FileMode.OpenOrCreate);

        // Serializes a new instance holding the same keys, not this object itself.
        Keybindings keybindings = new Keybindings();
        keybindings.pickup = pickup;
        keybindings.rotate = rotate;
        keybindings.forward = forward;
        keybindings.backward = backward;
        keybindings.left = left;
        keybindings.right = right;
        keybindings.jump = jump;
        keybindings.sprint = sprint;
        keybindings.slowDown = slowDown;
        keybindings.speedUp = speedUp;

        formatter.Serialize(saveFile, keybindings);
        saveFile.Close();
    }
}
