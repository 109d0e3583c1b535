/*
 * Node in zTree simple data format; the lowercase property names are the keys zTree reads.
 */
namespace DraraLin.Models;

/// <summary>
/// zTree 简单数据格式的节点: id 为机床上的路径, pId 为父路径
/// </summary>
public class ZTreeNode
{
    public ZTreeNode(string name, string id, string pId, bool isParent, bool open)
    {
        this.name = name;
        this.id = id;
        this.pId = pId;
        this.isParent = isParent;
        this.open = open;
    }

    public string name { get; set; }
    public string id { get; set; }
    public string pId { get; set; }
    public bool isParent { get; set; }
    /// <summary>
    /// When true, the node is drawn expanded.
    /// </summary>
    public bool open { get; set; }
}
