/*
 * Defines models for JSON payloads: file entries, error replies, run status, work count, current
 * program, coordinates, timing, override, spindle load and speed. System.Text.Json binds them
 * through JsonPropertyName attributes to lower-case hyphenated keys. Most scalar members sit on
 * backing fields initialised to zero or false, so a missing key leaves that default. Nullable
 * members stay null instead, which lets a caller tell an absent key apart from a real zero.
 */
using System.Text.Json.Serialization;
namespace BriveVel.DNC
{
    /// <summary>
    /// Every member is nullable, so a file entry missing any key deserializes with null there
    /// rather than zero.
    /// </summary>
    public class KNDFileData
    {
        [JsonPropertyName("name")]
        public string?  Name {get;set;}
        [JsonPropertyName("number")]
        public int? Number {get;set;}
        /// <summary>
        /// The value must be a date string that System.Text.Json's DateTime reader accepts, or
        /// deserialization throws.
        /// </summary>
        [JsonPropertyName("last-modified-time")]
        public DateTime? LastModifiedTime {get;set;}
        /// <summary>
        /// A size above int.MaxValue does not fit this int, and reading it fails.
        /// </summary>
        [JsonPropertyName("size")]
        public int? Size {get;set;}
        [JsonPropertyName("etag")]
        public string? Etag { get;set;}
    }

    /// <summary>
    /// Error reads 0 when the key is absent, while ErrorMessage stays null.
    /// </summary>
    public class KNDErrorResponse
    {
        private int _error = 0;
        [JsonPropertyName("error")]
        public int Error { get => _error; set => _error = value; }
        [JsonPropertyName("error-message")]
        public string? ErrorMessage {get;set;}
    }

    /// <summary>
    /// Run status, operation mode and not-ready reason are kept as raw ints, with no decoding here.
    /// Flags default to false when their keys are missing.
    /// </summary>
    public class KNDStatusData
    {
        private int _runStatus = 0;
        [JsonPropertyName("run-status")]
        public int RunStatus { get => _runStatus; set => _runStatus = value; }
        private int _oprMode = 0;
        [JsonPropertyName("opr-mode")]
        public int OprMode { get => _oprMode; set => _oprMode = value; }
        private bool _ready = false;
        [JsonPropertyName("ready")]
        public bool Ready { get => _ready; set => _ready = value; }
        private int _notReadyReason = 0;
        [JsonPropertyName("not-ready-reason")]
        public int NotReadyReason { get => _notReadyReason; set => _notReadyReason = value; }
        /// <summary>
        /// Null when the key is absent and empty when an empty array arrives, so callers must
        /// handle both.
        /// </summary>
        [JsonPropertyName("alarms")]
        public List<string>? Alarms {get;set;}
        private bool _machineLock = false;
        [JsonPropertyName("machine-lock")]
        public bool MachineLock { get => _machineLock; set => _machineLock = value; }
        private bool _auxiliaryLock = false;
        [JsonPropertyName("auxiliary-lock")]
        public bool AuxiliaryLock { get => _auxiliaryLock; set => _auxiliaryLock = value; }
        private bool _dryRun = false;
        [JsonPropertyName("dry-run")]
        public bool DryRun { get => _dryRun; set => _dryRun = value; }
        private bool _singleBlock = false;
        [JsonPropertyName("single-block")]
        public bool SingleBlock { get => _singleBlock; set => _singleBlock = value; }
        private bool _optionalSkip = false;
        [JsonPropertyName("optional-skip")]
        public bool OptionalSkip { get => _optionalSkip; set => _optionalSkip = value; }
        private bool _optionalStop = false;
        [JsonPropertyName("optional-stop")]
        public bool OptionalStop { get => _optionalStop; set => _optionalStop = value; }
    }

    public class KNDWorkCountsTotal
    {
        private int _count = 0;
        [JsonPropertyName("count")]
        public int Count { get => _count; set => _count = value; }
    }

    /// <summary>
    /// Both members are nullable, so a payload with no current program yields nulls rather than 0
    /// and an empty name.
    /// </summary>
    public class KNDCurFile
    {
        private int? _number;
        [JsonPropertyName("number")]
        public int? Number { get => _number; set => _number = value; }
        [JsonPropertyName("name")]
        public string? Name {get;set;}
    }

    /// <summary>
    /// Absolute, Machine and Relative have no initializer, so each is null whenever the payload
    /// omits it. Only DistToGo is declared nullable.
    /// </summary>
    public class KNDCoors
    {
        [JsonPropertyName("absolute")]
        public Coor Absolute {get;set;}
        [JsonPropertyName("machine")]
        public Coor Machine {get;set;}
        [JsonPropertyName("relative")]
        public Coor Relative { get;set;}
        [JsonPropertyName("dist-to-go")]
        public Coor? DistToGo { get;set;}
    }

    /// <summary>
    /// Has no JsonPropertyName attributes, so the serializer's naming and case options decide how
    /// keys match X, Y and Z. Any axis it does not match stays 0.
    /// </summary>
    public class Coor
    {
        private double _x = 0;
        public double X { get => _x; set => _x = value; }
        private double _y = 0;
        public double Y { get => _y; set => _y = value; }
        private double _z = 0;
        public double Z { get => _z; set => _z = value; }
    }


    /// <summary>
    /// Cycle uses TimeModelForRunCut, which has no Online member, so a cycle entry carries only run
    /// and cut.
    /// </summary>
    public class KNDTiming
    {
        [JsonPropertyName("absolute")]
        public TimeModel Absolute {get;set;}
        [JsonPropertyName("relative")]
        public TimeModel Relative { get;set;}
        [JsonPropertyName("cycle")]
        public TimeModelForRunCut Cycle { get;set;}
    }

    public class TimeModel
    {
        private int _online = 0;
        [JsonPropertyName("online")]
        public int Online { get => _online; set => _online = value; }
        private int _run = 0;
        [JsonPropertyName("run")]
        public int Run { get => _run; set => _run = value; }
        private int _cut = 0;
        [JsonPropertyName("cut")]
        public int Cut { get => _cut; set => _cut = value; }
    }

    public class TimeModelForRunCut
    {
        private int _run = 0;
        [JsonPropertyName("run")]
        public int Run { get => _run; set => _run = value; }
        private int _cut = 0;
        [JsonPropertyName("cut")]
        public int Cut { get => _cut; set => _cut = value; }
    }


    /// <summary>
    /// OV reads 0 if the key is missing, which is indistinguishable from a sent zero.
    /// </summary>
    public class KNDOverrides
    {
        private double _ov = 0;
        [JsonPropertyName("ov")]
        public double OV { get => _ov; set => _ov = value; }
    }

    /// <summary>
    /// Load defaults to 0 when absent.
    /// </summary>
    public class KNDSPLoad
    {
        private double _load = 0;
        [JsonPropertyName("load")]
        public double Load { get => _load; set => _load = value; }
    }

    /// <summary>
    /// Speed defaults to 0 when absent.
    /// </summary>
    public class KNDSPSpeed
    {
        private double _speed = 0;
        [JsonPropertyName("speed")]
        public double Speed { get => _speed; set => _speed = value; }
    }

    /// <summary>
    /// Same shape as Coor and bound the same way, by plain property names.
    /// </summary>
    public class CoorsLoad
    {
        private double _x = 0;
        public double X { get => _x; set => _x = value; }
        private double _y = 0;
        public double Y { get => _y; set => _y = value; }
        private double _z = 0;
        public double Z { get => _z; set => _z = value; }
    }
}
