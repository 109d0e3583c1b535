/*
 * Models one node of a file tree, where each node links to its parent and a directory node owns a
 * list of children. Size and modified time are kept as preformatted strings.
 */
using System.Collections.Generic;

namespace BriveVel.Commons
{
    public class FileNodeData
    {
        public FileNodeData() { }
        /// <summary>
        /// Only directories get an empty Children list. A file node gets null, so callers must
        /// check IsDirectory or null before adding children.
        /// </summary>
        public FileNodeData(string filePath, string fileName, FileNodeData parent = null,bool isDirectory=true, string fileSize="", string comment="",string LastModified="")
        {
            FilePath = filePath;
            FileName = fileName;
            Parent = parent;
            IsDirectory = isDirectory;
            FileSize = fileSize;
            Comment = comment;
            this.LastModified = LastModified;
            if (IsDirectory)
            {
                Children = new List<FileNodeData>();
            }
            else Children = null;
        }
        /// <summary>
        /// Copies the node's own fields but leaves Parent and Children null, even for a directory.
        /// The copy is therefore detached from the tree and has no child list until one is
        /// assigned.
        /// </summary>
        public static FileNodeData Copy(FileNodeData fn)
        {
            FileNodeData nfn=new FileNodeData();
            nfn.FilePath=fn.FilePath; nfn.FileName=fn.FileName;
            nfn.IsDirectory=fn.IsDirectory;nfn.FileSize=fn.FileSize;
            nfn.Comment=fn.Comment;nfn.LastModified=fn.LastModified;
            return nfn;
        }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public bool IsDirectory { get; set; }
        public string FileSize { get; set; }
        public string Comment { get; set; }
        public string LastModified { get; set; }
        public FileNodeData Parent { get; set; }
        public List<FileNodeData> Children { get; set; }
    }
}
