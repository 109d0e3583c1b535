// Stand-in for FANUC's Focas1 wrapper over FWLIB32 (not obtainable): only the functions, structures
// and return codes that FocasHandler and FocasErrorMessages use, written from those calls. It
// simulates one idle controller that keeps its programs in memory under one drive, CNC_MEM.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

public class Focas1
{
    public enum focas_ret
    {
        EW_PROTOCOL = -17, EW_SOCKET = -16, EW_NODLL = -15, EW_BUS = -11, EW_SYSTEM2 = -10, EW_HSSB = -9,
        EW_HANDLE = -8, EW_VERSION = -7, EW_UNEXP = -6, EW_SYSTEM = -5, EW_PARITY = -4, EW_MMCSYS = -3,
        EW_RESET = -2, EW_BUSY = -1, EW_OK = 0, EW_FUNC = 1, EW_LENGTH = 2, EW_NUMBER = 3, EW_ATTRIB = 4,
        EW_DATA = 5, EW_NOOPT = 6, EW_PROT = 7, EW_OVRFLOW = 8, EW_PARAM = 9, EW_BUFFER = 10, EW_PATH = 11,
        EW_MODE = 12, EW_REJECT = 13, EW_DTSRVR = 14, EW_ALARM = 15, EW_STOP = 16, EW_PASSWD = 17,
        DNC_CANCEL = -32768, DNC_OPENERR = -514, DNC_NOFILE = -516, DNC_READERR = -517,
    }

    public class ODBST { public short run, alarm; }
    public class IODBPSD_1 { public int ldata; }
    public class POSELM { public int data; public short dec; }
    public class POSELMALL { public POSELM abs = new(), mach = new(), rel = new(); }
    public class ODBPOS { public POSELMALL p1 = new(), p2 = new(), p3 = new(); }
    public class LOADELM { public int data; public short dec; }
    public class SPLOADELM { public LOADELM spload = new(), spspeed = new(); }
    public class ODBSPLOAD { public SPLOADELM spload1 = new(); }
    public class ODBSVLOAD { public LOADELM svload1 = new(), svload2 = new(), svload3 = new(); }
    [StructLayout(LayoutKind.Sequential)]
    public class IODBPMC0
    {
        public short type_a, type_d, datano_s, datano_e;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)] public byte[] cdata = new byte[5];
    }
    public class ODBPDFDRV
    {
        public short max_num;
        public string drive1 = "", drive2 = "", drive3 = "", drive4 = "", drive5 = "", drive6 = "", drive7 = "", drive8 = "",
            drive9 = "", drive10 = "", drive11 = "", drive12 = "", drive13 = "", drive14 = "", drive15 = "", drive16 = "";
    }
    public class ODBPDFNFIL { public short dir_num, file_num; }
    public class IDBPDFADIR { public string path = ""; public short req_num, size_kind, type; }
    public class ODBPDFADIR
    {
        public short data_kind, year, mon, day, hour, min, sec;
        public int size;
        public string d_f = "", comment = "";
    }
    public class ODBPDFADIR2 { public ODBPDFADIR data1 = new(), data2 = new(), data3 = new(), data4 = new(), data5 = new(); }
    public class ODBERR { public short err_no; }

    const string Drive = "CNC_MEM", Folder = "//CNC_MEM/USER/PATH1/";
    static readonly object Sync = new();
    /// <summary>
    /// Programs is one static store shared by every handle, whatever IP it was opened for, so all
    /// sessions see the same programs; in real FOCAS each handle talks to its own controller.
    /// </summary>
    static readonly Dictionary<string, (string text, DateTime time)> Programs = new(StringComparer.OrdinalIgnoreCase);
    static readonly Dictionary<ushort, Session> Sessions = new();
    static ushort lastHandle;

    class Session { public string Folder = Focas1.Folder, Pending; public StringBuilder Download; public short ErrNo; }

    static short Ok => (short)focas_ret.EW_OK;
    static short Err(focas_ret r) => (short)r;

    static short With(ushort h, Func<Session, short> f)
    {
        lock (Sync) return Sessions.TryGetValue(h, out var s) ? f(s) : Err(focas_ret.EW_HANDLE);
    }

    /// <summary>
    /// Any non-empty IP with a non-negative timeout succeeds without connecting, and port is
    /// ignored; the real cnc_allclibhndl3 connects to the controller and returns EW_SOCKET when it
    /// cannot.
    /// </summary>
    public static short cnc_allclibhndl3(string ip, ushort port, int timeout, out ushort h)
    {
        lock (Sync)
        {
            h = 0;
            if (string.IsNullOrEmpty(ip) || timeout < 0) return Err(focas_ret.EW_SOCKET);
            h = ++lastHandle == 0 ? ++lastHandle : lastHandle;
            Sessions[h] = new Session();
            return Ok;
        }
    }

    public static short cnc_freelibhndl(ushort h) { lock (Sync) return Sessions.Remove(h) ? Ok : Err(focas_ret.EW_HANDLE); }

    // An idle controller: not running, no alarm, all parameters, positions, loads and PMC bytes zero.
    public static short cnc_statinfo(ushort h, ODBST a) => With(h, s => { a.run = 0; a.alarm = 0; return Ok; });
    public static short cnc_rdparam(ushort h, short number, short axis, short length, IODBPSD_1 p) => With(h, s => { p.ldata = 0; return Ok; });
    /// <summary>
    /// Clears the buffer, giving an empty name where the real call returns the path of the program
    /// being executed.
    /// </summary>
    public static short cnc_exeprgname2(ushort h, byte[] path) => With(h, s => { Array.Clear(path, 0, path.Length); return Ok; });
    public static short cnc_rdposition(ushort h, short type, ref short num, ODBPOS pos) { num = Math.Min(num, (short)3); return With(h, s => Ok); }
    public static short cnc_rdspmeter(ushort h, short type, ref short num, ODBSPLOAD load) { num = Math.Min(num, (short)1); return With(h, s => Ok); }
    public static short cnc_rdsvmeter(ushort h, ref short num, ODBSVLOAD load) { num = Math.Min(num, (short)3); return With(h, s => Ok); }

    public static short pmc_rdpmcrng(ushort h, short adr_type, short data_type, ushort s_number, ushort e_number, ushort length, IntPtr buf) =>
        With(h, s => { Marshal.Copy(new byte[length], 0, buf, length); return Ok; });

    /// <summary>
    /// Reports one fixed drive, CNC_MEM, instead of the drives the controller has.
    /// </summary>
    public static short cnc_rdpdf_drive(ushort h, ODBPDFDRV drv) => With(h, s => { drv.max_num = 1; drv.drive1 = Drive; return Ok; });

    static List<(string name, bool dir, string text, DateTime time)> Entries(string path)
    {
        if (!path.EndsWith("/")) path += "/";
        var list = new List<(string name, bool dir, string text, DateTime time)>();
        foreach (var p in Programs.Where(p => p.Key.StartsWith(path, StringComparison.OrdinalIgnoreCase)))
        {
            string rest = p.Key.Substring(path.Length);
            int slash = rest.IndexOf('/');
            if (slash < 0) list.Add((rest, false, p.Value.text, p.Value.time));
            else if (!list.Any(e => e.dir && e.name == rest.Substring(0, slash))) list.Add((rest.Substring(0, slash), true, "", p.Value.time));
        }
        return list.OrderBy(e => e.dir ? 0 : 1).ThenBy(e => e.name, StringComparer.Ordinal).ToList();
    }

    public static short cnc_rdpdf_subdirn(ushort h, string path, ODBPDFNFIL info) => With(h, s =>
    {
        var entries = Entries(path);
        info.dir_num = (short)entries.Count(e => e.dir);
        info.file_num = (short)entries.Count(e => !e.dir);
        return Ok;
    });

    public static short cnc_rdpdf_alldir(ushort h, ref short num, IDBPDFADIR req, ODBPDFADIR2 res)
    {
        short asked = num, got = 0;
        short ret = With(h, s =>
        {
            var page = Entries(req.path).Skip(req.req_num).Take(Math.Min((int)asked, 5)).ToList();
            var slots = new[] { res.data1, res.data2, res.data3, res.data4, res.data5 };
            for (int i = 0; i < page.Count; i++)
            {
                var e = page[i]; var d = slots[i];
                d.data_kind = (short)(e.dir ? 0 : 1); d.d_f = e.name; d.size = Encoding.ASCII.GetByteCount(e.text);
                d.comment = Regex.Match(e.text, @"\(([^)]*)\)").Groups[1].Value;
                d.year = (short)e.time.Year; d.mon = (short)e.time.Month; d.day = (short)e.time.Day;
                d.hour = (short)e.time.Hour; d.min = (short)e.time.Minute; d.sec = (short)e.time.Second;
            }
            got = (short)page.Count;
            return got == 0 ? Err(focas_ret.EW_NUMBER) : Ok;
        });
        num = got;
        return ret;
    }

    static string NumberPath(Session s, int number) => s.Folder + "O" + number.ToString("0000");

    // Uploads hand out the stored program as "%" + text + "%".
    static short UpStart(ushort h, Func<Session, string> path) => With(h, s =>
    {
        if (!Programs.TryGetValue(path(s), out var p)) return Err(focas_ret.EW_DATA);
        s.Pending = "%\n" + p.text + "\n%";
        return Ok;
    });
    public static short cnc_upstart3(ushort h, short type, int startno, int endno) => UpStart(h, s => NumberPath(s, startno));
    public static short cnc_upstart4(ushort h, short type, string path) => UpStart(h, s => path);

    static short Upload(ushort h, ref int length, Action<string> copy)
    {
        string chunk = null;
        int max = length;
        short ret = With(h, s =>
        {
            if (s.Pending == null) return Err(focas_ret.EW_FUNC);
            chunk = s.Pending.Substring(0, Math.Min(max, s.Pending.Length));
            s.Pending = s.Pending.Substring(chunk.Length);
            return Ok;
        });
        length = chunk?.Length ?? 0;
        if (chunk != null) copy(chunk);
        return ret;
    }
    public static short cnc_upload3(ushort h, ref int length, char[] data) => Upload(h, ref length, c => c.CopyTo(0, data, 0, c.Length));
    public static short cnc_upload3(ushort h, ref int length, byte[] data) => Upload(h, ref length, c => Encoding.ASCII.GetBytes(c, 0, c.Length, data, 0));
    public static short cnc_upload4(ushort h, ref int length, char[] data) => cnc_upload3(h, ref length, data);
    public static short cnc_upload4(ushort h, ref int length, byte[] data) => cnc_upload3(h, ref length, data);
    public static short cnc_upend3(ushort h) => With(h, s => { s.Pending = null; return Ok; });
    public static short cnc_upend4(ushort h) => cnc_upend3(h);

    public static short cnc_dwnstart3(ushort h, short type) => With(h, s => { s.Download = new StringBuilder(); return Ok; });
    public static short cnc_dwnstart4(ushort h, short type, string path) => With(h, s =>
    {
        s.Download = new StringBuilder();
        s.Folder = path.EndsWith("/") ? path : path + "/";
        return Ok;
    });
    /// <summary>
    /// Every chunk is accepted at once; the real call can return EW_BUFFER when the controller's
    /// buffer is full, and the caller must then send again.
    /// </summary>
    public static short cnc_download3(ushort h, ref int length, string data)
    {
        int n = Math.Min(length, data.Length);
        length = n;
        return With(h, s => { if (s.Download == null) return Err(focas_ret.EW_FUNC); s.Download.Append(data, 0, n); return Ok; });
    }
    public static short cnc_download4(ushort h, ref int length, string data) => cnc_download3(h, ref length, data);

    // The program is named by its O number, or by <NAME> for the path API; error detail 1 when there is none.
    public static short cnc_dwnend3(ushort h) => With(h, s =>
    {
        if (s.Download == null) return Err(focas_ret.EW_FUNC);
        string text = s.Download.ToString().Trim().Trim('%').Trim();
        s.Download = null;
        var m = Regex.Match(text, @"^(?:<([^>]+)>|O(\d+))");
        if (!m.Success) { s.ErrNo = 1; return Err(focas_ret.EW_DATA); }
        string name = m.Groups[1].Success ? m.Groups[1].Value : "O" + int.Parse(m.Groups[2].Value).ToString("0000");
        Programs[s.Folder + name] = (text, DateTime.Now);
        return Ok;
    });
    public static short cnc_dwnend4(ushort h) => cnc_dwnend3(h);

    public static short cnc_getdtailerr(ushort h, ODBERR err) => With(h, s => { err.err_no = s.ErrNo; return Ok; });
    public static short cnc_pdf_del(ushort h, string path) => With(h, s => Programs.Remove(path) ? Ok : Err(focas_ret.EW_DATA));
    public static short cnc_delete(ushort h, short number) => With(h, s => Programs.Remove(NumberPath(s, number)) ? Ok : Err(focas_ret.EW_DATA));
    public static short cnc_wrpdf_curdir(ushort h, short type, string dir) => With(h, s =>
    {
        if (string.IsNullOrEmpty(dir)) return Err(focas_ret.EW_DATA);
        s.Folder = dir.EndsWith("/") ? dir : dir + "/";
        return Ok;
    });
}
