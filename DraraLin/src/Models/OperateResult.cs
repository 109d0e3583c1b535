namespace DraraLin.Models;

/// <summary>
/// 操作结果: 页面按 isSuccess 判断, message 为提示信息(可含&lt;br&gt;)
/// </summary>
public class OperateResult
{
    public bool IsSuccess { get; set; }

    public string Message { get; set; }
}

/// <summary>
/// 带数据的操作结果
/// </summary>
public class OperateDataResult<T> : OperateResult
{
    public OperateDataResult() { }

    public OperateDataResult(bool isSuccess, string message, T data)
    {
        IsSuccess = isSuccess;
        Message = message;
        Data = data;
    }

    public T Data { get; set; }
}
