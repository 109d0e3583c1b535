// Stand-in for Mitsubishi's EZSocket library EZNCAUTLib (COM, Windows only, not obtainable): only the
// members EZSocketHandler calls, written from those calls. It simulates one controller whose programs
// are files in a folder: the EZSOCKET_SIM_ROOT environment variable, else <temp>/EZSocketSim.
// A controller path such as M01:\PRG\USER\O1000 is the file PRG/USER/O1000 in that folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EZNCAUTLib
{
    public class DispEZNcCommunication
    {
        // 0 done, 1 nothing (more) to list; the negative codes are this stand-in's own.
        const int S_OK = 0, S_FALSE = 1, NotConnected = -1, NotFound = -2, Exists = -3, NotOpen = -4, BadArgument = -5;
        // File_FindDir2 flags and File_OpenFile3 modes.
        const int DirType = 0x10000, Size = 1, Date = 2, Read = 1, Write = 2, Overwrite = 3;

        /// <summary>The simulated controller's state: 1 while in automatic operation, the alarm text, the main program.</summary>
        public static int RunStatus;
        public static string Alarm = "", MainProgram = "";

        public static string Root => Environment.GetEnvironmentVariable("EZSOCKET_SIM_ROOT") ?? Path.Combine(Path.GetTempPath(), "EZSocketSim");

        string address;
        bool open;
        Queue<string> found;
        FileStream file;

        /// <summary>
        /// Only checks and stores the address text, and nothing here ever contacts it; the real
        /// EZSocket call sets the TCP/IP target that Open2 then connects to.
        /// </summary>
        public int SetTCPIPProtocol(string ipAddress, int portNo)
        {
            if (string.IsNullOrEmpty(ipAddress) || portNo <= 0) return BadArgument;
            address = ipAddress + ":" + portNo;
            return S_OK;
        }

        /// <summary>
        /// Ignores all four arguments and connects to nothing, only creating the simulation folder;
        /// the real Open2 opens a session with the controller and fails when it cannot reach it.
        /// </summary>
        public int Open2(int systemType, int machineNo, int timeOut, string objectName)
        {
            if (address == null) return NotConnected;
            Directory.CreateDirectory(Root);
            open = true;
            return S_OK;
        }

        public int Close()
        {
            file?.Dispose();
            file = null;
            open = false;
            return S_OK;
        }

        static string Map(string path)
        {
            int colon = path.IndexOf(':');
            var parts = path.Substring(colon + 1).Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            return Path.Combine(new[] { Root }.Concat(parts).ToArray());
        }

        public int File_FindDir2(string path, int fileType, out string fileInfo)
        {
            fileInfo = "";
            if (!open) return NotConnected;
            var dir = new DirectoryInfo(Map(path));
            if (!dir.Exists) return NotFound;
            var entries = (fileType & DirType) != 0 ? dir.GetDirectories().Select(d => d.Name + "\\\t\t" + Stamp(d, fileType)) : Enumerable.Empty<string>();
            found = new Queue<string>(entries.Concat(dir.GetFiles().Select(f => f.Name + "\t" + ((fileType & Size) != 0 ? f.Length.ToString() : "") + "\t" + Stamp(f, fileType))));
            return File_FindNextDir(out fileInfo);
        }

        static string Stamp(FileSystemInfo info, int fileType) => (fileType & Date) != 0 ? info.LastWriteTime.ToString("yyyy/MM/dd HH:mm:ss") : "";

        public int File_FindNextDir(out string fileInfo)
        {
            fileInfo = "";
            if (found == null) return NotOpen;
            if (found.Count == 0) return S_FALSE;
            fileInfo = found.Dequeue();
            return S_OK;
        }

        public int File_ResetDir()
        {
            found = null;
            return S_OK;
        }

        public int File_OpenFile3(string fileName, int mode)
        {
            if (!open) return NotConnected;
            if (file != null) return BadArgument;
            string path = Map(fileName);
            if (mode == Read) { if (!File.Exists(path)) return NotFound; file = File.OpenRead(path); }
            else if (mode != Write && mode != Overwrite) return BadArgument;
            else if (!Directory.Exists(Path.GetDirectoryName(path))) return NotFound;
            else if (mode == Write && File.Exists(path)) return Exists;
            else file = new FileStream(path, FileMode.Create, FileAccess.Write);
            return S_OK;
        }

        public int File_ReadFile2(int size, out object buffer)
        {
            var bytes = new byte[file == null ? 0 : size];
            int n = file?.Read(bytes, 0, size) ?? 0;
            Array.Resize(ref bytes, n);
            buffer = bytes;
            return file == null ? NotOpen : S_OK;
        }

        public int File_WriteFile(object buffer)
        {
            if (file == null || !file.CanWrite) return NotOpen;
            if (!(buffer is byte[] bytes)) return BadArgument;
            file.Write(bytes, 0, bytes.Length);
            return S_OK;
        }

        public int File_CloseFile2()
        {
            if (file == null) return NotOpen;
            file.Dispose();
            file = null;
            return S_OK;
        }

        public int File_Delete2(string fileName)
        {
            if (!open) return NotConnected;
            string path = Map(fileName);
            if (!File.Exists(path)) return NotFound;
            File.Delete(path);
            return S_OK;
        }

        public int Status_GetRunStatus(int index, out int status)
        {
            status = RunStatus;
            return open ? S_OK : NotConnected;
        }

        /// <summary>
        /// lines and alarmType are ignored and the whole Alarm text is returned, whereas the real
        /// call selects and limits the alarms by them.
        /// </summary>
        public int System_GetAlarm2(int lines, int alarmType, out string alarm)
        {
            alarm = Alarm;
            return open ? S_OK : NotConnected;
        }

        public int Program_GetProgramNumber2(int valueType, out string programNo)
        {
            programNo = MainProgram;
            return open ? S_OK : NotConnected;
        }
    }
}
