/*
 * A plain data record for one stored file: its path, name, type, remark, size in megabytes, and
 * creation and last-modified times.
 */
using System;

namespace BriveVel.Commons
{
    public class FileInfoModel
    {
        /// <summary>
        /// CREATE_TIME and LM_TIME are non-nullable, so an unset record reads DateTime.MinValue for
        /// both.
        /// </summary>
        public DateTime CREATE_TIME { get; set; }

        public string PATHID { get; set; }

        public string PATH_NAME { get; set; }

        public string FILE_NAME { get; set; }

        public string FILE_TYPE { get; set; }
        public string REMARK { get; set; }
        /// <summary>
        /// 文件大小 单位:MB
        /// </summary>
        public double SIZE { get; set; }

        /// <summary>
        /// 文件最后修改时间
        /// </summary>
        public DateTime LM_TIME { get; set; }
    }
}
