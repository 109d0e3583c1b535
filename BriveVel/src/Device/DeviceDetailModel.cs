/*
 * Snapshot of a device's current program, counts, OEE and status; numbers start at zero.
 */
namespace BriveVel.Device
{
    public class DeviceDetailModel
    {
        public string CurrentNCFile {get;set;}
        public int CurrentProductCount {get;set;} = 0;
        public double CurrentOEE {get;set;} = 0;
        public int ProductCount {get;set;} = 0;
        public short Status {get;set;} = 0;
    }
}
