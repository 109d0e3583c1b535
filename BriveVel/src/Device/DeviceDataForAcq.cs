/*
 * Holds one device's acquisition settings: name, controller brand and type, protocol, IP and port,
 * with Port stored as a string.
 */
namespace BriveVel.Device
{
    public class DeviceDataForAcq
    {
        private int _id = 0;
        public int Id { get => _id; set => _id = value; }
        public string DeviceName {get;set;}
        public string ControllerBrand {get;set;}
        public string ControllerType {get;set;}
        public string TransProtocal {get;set;}
        public string IP {get;set;}
        public string Port {get;set;}
    }
}
