/*
 * Turns player settings into an array of command-line options for the native media library. The
 * constructor filters the user's extra options. GetArgs puts those first, then adds options built
 * from the name tables by index. GetAudioOutputDevice asks the native library for the first audio
 * output and a matching device. It also stores that output's short name in a static field, which
 * GetArgs reads, so it must run before GetArgs for the audio-device option to appear.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UMP.Wrapper;
using UnityEngine;

namespace UMP.DefinedArguments
{
    public class DefinedArgs
    {
        /// <summary>
        /// Default cache size; GetArgs adds --file-caching only when FileCaching differs from this
        /// value and no user option already names it.
        /// </summary>
        public const int ADVANCED_DEFAULT_CACHING = 300;
        #region Private members

        private readonly string[] _audiodevices = { "--directx-audio-device" };
        /// <summary>
        /// GetArgs picks entries from this table by position, so inserting or reordering entries
        /// changes which setting each value is written to.
        /// </summary>
        private readonly string[] _advanced = { "--file-caching", "--live-caching", "--disc-caching", "--network-caching",
            "--cr-average", "--clock-synchro", "--clock-jitter", "--network-synchronisation", "--no-network-synchronisation", 
            "--input-record-path", "--input-record-native", "--no-input-record-native",
            "--input-timeshift-path", "--input-timeshift-granularity", "--input-title-format" };

        private readonly string[] _decoding = { "--avcodec-hw" };

        private string[] _additionalArgs;

        /// <summary>
        /// Static, so all instances share it. GetAudioOutputDevice sets it and GetArgs reads it;
        /// while it is empty, no audio-device option is added.
        /// </summary>
        private static string _audioOutputName = string.Empty;

        private int _fileCaching = ADVANCED_DEFAULT_CACHING;
        private int _liveCaching = ADVANCED_DEFAULT_CACHING;
        private int _diskCaching = ADVANCED_DEFAULT_CACHING;
        private int _networkCaching = ADVANCED_DEFAULT_CACHING;

        private int _crAverage = 40;
        private ArgsState _clockSynchro = ArgsState.Default;
        private int _clockJitter = 5000;
        /// <summary>
        /// Has no initializer, so it starts at enum value 0, which is Disable, and GetArgs then
        /// adds --no-network-synchronisation.
        /// </summary>
        private ArgsState _networkSynchronisation;

        private ArgsState _inputRecordNative = ArgsState.Enable;

        private ArgsState _hardwareDecoding = ArgsState.Default;
        #endregion

        #region Public members

        public int FileCaching
        {
            get { return _fileCaching; }
            set { _fileCaching = value; }
        }

        public int LiveCaching
        {
            get { return _liveCaching; }
            set { _liveCaching = value; }
        }

        public int DiskCaching
        {
            get { return _diskCaching; }
            set { _diskCaching = value; }
        }

        public int NetworkCaching
        {
            get { return _networkCaching; }
            set { _networkCaching = value; }
        }

        public int CrAverage
        {
            get { return _crAverage; }
            set { _crAverage = value; }
        }

        public ArgsState ClockSynchro
        {
            get { return _clockSynchro; }
            set { _clockSynchro = value; }
        }

        public int ClockJitter
        {
            get { return _clockJitter; }
            set { _clockJitter = value; }
        }

        public ArgsState NetworkSynchronisation
        {
            get { return _networkSynchronisation; }
            set { _networkSynchronisation = value; }
        }

        public ArgsState InputRecordNative
        {
            get { return _inputRecordNative; }
            set { _inputRecordNative = value; }
        }
        
        public string AudioOutputDevice
        {
            get { return _audioOutputDevice; }
            set { _audioOutputDevice = value; }
        }

        public int InputTimeshiftGranularity
        {
            get { return _inputTimeshiftGranularity; }
            set { _inputTimeshiftGranularity = value; }
        }

        public ArgsState HardwareDecoding
        {
            get { return _hardwareDecoding; }
            set { _hardwareDecoding = value; }
        }

        #endregion
        //Advanced Options
        private string _inputTimeshiftPath = string.Empty;
        /// <summary>
        /// With the default -1, GetArgs adds --input-timeshift-granularity=-1.
        /// </summary>
        private int _inputTimeshiftGranularity = -1;
        private string _audioOutputDevice = string.Empty;
        private ArgsState _avcodecHw = ArgsState.Default;

        /// <summary>
        /// set "Additional arguments" on inspector
        /// </summary>
        /// <param name="additionalArgs"></param>
        public DefinedArgs(string[] additionalArgs)
        {
            // A null array leaves _additionalArgs null, which GetArgs treats as having no extra
            // options.
            if (additionalArgs != null)
            {
                _additionalArgs = AdditionalArgsValidation(additionalArgs);
            }
        }

        /// <summary>
        /// Keeps, in order, only entries that contain "--" anywhere, and logs and drops the rest;
        /// for example "-v" is dropped and "--no-video" is kept. Duplicates are kept.
        /// </summary>
        private string[] AdditionalArgsValidation(string[] additionalArgs)
        {
            var args = new List<string>();
            foreach (var arg in additionalArgs)
            {
                if (!arg.Contains("--"))
                {
                    Debug.Log("Inposible/Incorrect additional argument (" + arg + "): will be ignored.");
                    continue;
                }

                args.Add(arg);
            }

            var value = args.ToArray();
            args.Clear();

            return value;
        }

        /// <summary>
        /// Tests for a substring, not equality, so a user entry "--file-caching=1000" counts as
        /// containing "--file-caching".
        /// </summary>
        private bool Contains(List<string> args, string arg)
        {
            foreach (string str in args)
            {
                if (str.Contains(arg))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a new array on each call: the filtered user options first, then options derived
        /// from the current property values.
        /// </summary>
        public string[] GetArgs()
        {
            var args = new List<string>();

            if (_additionalArgs != null)
            {
                args.AddRange(_additionalArgs);
            }

            // Both conditions must hold. With FileCaching 300 nothing is added; with 500,
            // "--file-caching=500" is added unless a user option already contains
            // "--file-caching".
            if (!Contains(args,_advanced[0]) && _fileCaching != ADVANCED_DEFAULT_CACHING)
            {
                args.Add(string.Format(_advanced[0] + "={0}", _fileCaching));
            }

            if (!Contains(args,_advanced[1]) || _liveCaching != ADVANCED_DEFAULT_CACHING)
            {
                args.Add(string.Format(_advanced[1] + "={0}", _liveCaching));
            }

            if (!Contains(args,_advanced[2]) || _diskCaching != ADVANCED_DEFAULT_CACHING)
            {
                args.Add(string.Format(_advanced[2] + "={0}", _diskCaching));
            }

            if (!Contains(args,_advanced[3]) || _networkCaching != ADVANCED_DEFAULT_CACHING)
            {
                args.Add(string.Format(_advanced[3] + "={0}", _networkCaching));
            }

            if (!Contains(args,_advanced[3]) || _networkCaching != ADVANCED_DEFAULT_CACHING)
            {
                args.Add(string.Format(_advanced[4] + "={0}", _crAverage));
            }

            // The enum is written as its integer, so Default gives "--clock-synchro=-1". This line
            // and the next three run on every call; with the defaults, the timeshift entries are
            // "--input-timeshift-path=" and "--input-timeshift-granularity=-1".
            args.Add(string.Format(_advanced[5] + "={0}", (int)_clockSynchro));
            args.Add(string.Format(_advanced[6] + "={0}", _clockJitter));

            args.Add(string.Format(_advanced[12] + "={0}", _inputTimeshiftPath));
            args.Add(string.Format(_advanced[13] + "={0}", _inputTimeshiftGranularity));

            // Only Enable turns synchronisation on; Default and Disable both add the negative
            // form.
            if (_networkSynchronisation == ArgsState.Enable)
            {
                args.Add(_advanced[7]);
            }
            else
            {
                args.Add(_advanced[8]);
            }

            // Only Disable adds the negative form; Default and Enable both add
            // --input-record-native.
            if (_inputRecordNative == ArgsState.Disable)
            {
                args.Add(_advanced[11]);
            }
            else
            {
                args.Add(_advanced[10]);
            }
            
            // Default and Enable both ask for hardware decoding with the value "any"; only Disable
            // leaves the option out.
            if (_hardwareDecoding != ArgsState.Disable)
            {
                args.Add(string.Format(_decoding[0] + "={0}", "any"));
            }

            // _audioOutputName must be a substring of the option name. A name such as "directx"
            // matches "--directx-audio-device"; a name not found in it adds nothing.
            foreach (var audiodevice in _audiodevices)
            {
                if (_audioOutputName != string.Empty && audiodevice.Contains(_audioOutputName))
                {
                    if (!Contains(args, audiodevice) || _audioOutputDevice != string.Empty)
                    {
                        args.Add(string.Format(audiodevice + "={0}", _audioOutputDevice));
                    }
                }
            }

            var value = args.ToArray();
            args.Clear();

            return value;
        }

        /// <summary>
        /// Returns the identifier of the first device, on the first audio output, whose description
        /// contains the given text. Returns an empty string if a list can't be read or no device
        /// matches. It queries through a temporary native instance created with no arguments, and
        /// it overwrites the shared _audioOutputName.
        /// </summary>
        public static string GetAudioOutputDevice(string description)
        {
            LibVLC vlcInstance = LibVLC.Instance;

            IntPtr libvlc_instance_ptr = IntPtr.Zero;
            if(libvlc_instance_ptr == IntPtr.Zero)
            {
                libvlc_instance_ptr = vlcInstance.Libvlc_new(0, null);
            }

            var p_ao_list = vlcInstance.Libvlc_audio_output_list_get(libvlc_instance_ptr);
            if (p_ao_list == IntPtr.Zero)
            {
                Debug.Log("GetAudioOutputDevice: Can't get audio output list");
                return string.Empty;
            }

            // This blank node's p_next points at the list head, so the next line reads the first
            // real entry; only that first audio output is used.
            libvlc_audio_output_t audio_output = new libvlc_audio_output_t();
            audio_output.p_next = p_ao_list;
            audio_output.psz_description = null;
            audio_output.psz_name = null;
            // Keeps the first space-separated word of the output name in lower case; for example
            // "Abc Output" becomes "abc".
            _audioOutputName = ((libvlc_audio_output_t)Marshal.PtrToStructure(audio_output.p_next, typeof(libvlc_audio_output_t))).psz_name.Split(' ')[0].ToLower();

            var p_list_device = vlcInstance.Libvlc_audio_output_device_list_get(libvlc_instance_ptr, _audioOutputName);
            if (p_list_device == IntPtr.Zero)
            {
                Debug.Log("GetAudioOutputDevice: Can't get audio output device list for " + _audioOutputName);
                return string.Empty;
            }

            var device = new libvlc_audio_output_device_t();
            device.p_next = p_list_device;
            device.psz_description = null;
            device.psz_device = null;

            try
            {
                // Follows p_next from the placeholder node until it reaches a null pointer. The
                // description match is case-sensitive and the first match wins.
                while (device.p_next != IntPtr.Zero)
                {
                    device = (libvlc_audio_output_device_t)Marshal.PtrToStructure(device.p_next, typeof(libvlc_audio_output_device_t));
                    if (device.psz_description.Contains(description))
                    {
                        Debug.Log("GetAudioOutputDevice: New audio output device \nDevice: " + device.psz_device + "\nDescription: " + device.psz_description);
                        return device.psz_device;
                    }
                }
                Debug.Log("GetAudioOutputDevice: Can't can't find audio output device - use default");
            }
            finally
            {
                // Frees both native lists and the temporary instance, whether the loop returned a
                // match or fell through.
                if (p_ao_list != IntPtr.Zero)
                {
                    vlcInstance.Libvlc_audio_output_list_release(p_ao_list);
                }

                if (p_list_device != IntPtr.Zero)
                {
                    vlcInstance.Libvlc_audio_output_device_list_release(p_list_device);
                }

                vlcInstance.Libvlc_release(libvlc_instance_ptr);
            }


            return string.Empty;
        }

        /// <summary>
        /// Three-state setting; the numbers matter because GetArgs writes ClockSynchro as its
        /// integer value.
        /// </summary>
        public enum ArgsState
        {
            Default = -1,
            Disable = 0,
            Enable = 1
        }
    }
}
