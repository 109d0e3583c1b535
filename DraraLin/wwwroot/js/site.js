// AJAX 出错时 AjaxExceptionFilter 返回 {success, message}; 数组参数按 a=1&a=2 发送
$.ajaxSetup({
    traditional: true,
    error: function (xhr) { ShowWarningAlert(xhr.responseJSON ? xhr.responseJSON.message : xhr.status + " " + xhr.statusText); }
});

// 提示框, 页面没有时补上(结构同 DeviceSelect)
function ShowWarningAlert(msg) {
    if ($("#exampleModal_Alter").length == 0) {
        $("body").append('<div class="modal fade" id="exampleModal_Alter" tabindex="-1" aria-hidden="true"><div class="modal-dialog"><div class="modal-content">'
            + '<div class="modal-body" style="padding:0px;"><div role="alert" style="margin:0px;" id="myAlert"><i aria-hidden="true" id="alertFa"></i> <span id="alertSpan"></span></div></div></div></div></div>');
    }
    $("#myAlert").attr("class", "alert alert-warning");
    $("#alertFa").attr("class", "fa fa-exclamation-triangle");
    $("#alertSpan").html(msg);
    $("#exampleModal_Alter").modal("show");
}

// 查看NC程序(ShowNCPage 会再解码一次 filePath), deviceId 为 0 时读本机文件
function ShowNC(filePath, deviceId) {
    $.get("/DNC/ShowNCPage", { filePath: encodeURIComponent(filePath), deviceId: deviceId }, function (html) {
        $("#ncModal").remove();
        $("body").append(html);
        $("#ncModal").modal("show");
    });
}

// 本地NC文件列表, 翻页时把上一页的 lastFilePath/lastFileName 原样带回; fileFullPath 是文件夹
var lastPage = {};
function LoadLocalFiles(more, checkable) {
    if (!more) {
        lastPage = {};
        $("#fileList").empty();
    }
    $.get("/DNC/GetLocalNCFileList", { searchtxt: $("#searchtxt").val(), lastFilePath: lastPage.lastFilePath || "", lastFileName: lastPage.lastFileName || "" }, function (res) {
        lastPage = res;
        $.each(res.dataList, function (i, f) {
            var path = f.fileFullPath + f.fileName;
            var row = $('<li class="list-group-item d-flex align-items-center"></li>');
            if (checkable) {
                row.append($('<input type="checkbox" class="me-2" name="che_File" />').val(path));
            }
            row.append($('<a href="javascript:void(0);" class="me-auto text-container"></a>').text(f.fileName).click(function () { ShowNC(path, 0); }));
            $.each(f.drawingFileList, function (j, d) {
                row.append($('<a target="_blank"></a>').attr("href", "/DNC/DrawingShow?filePath=" + encodeURIComponent(d.fileFullPath))
                    .append($('<img class="fileType" />').attr({ src: "/image/fileType/" + d.fileType + ".png", alt: d.fileType, title: d.fileFullPath })));
            });
            row.append($('<small class="text-muted ms-2"></small>').text(f.lastModifyTime));
            $("#fileList").append(row);
        });
        $("#btnMore").toggle(res.hasMore);
    });
}

// 机床文件树(zTree): 根节点取自 url, 展开文件夹时按 parentFilePath 取自 childUrl
function InitTree(id, url, childUrl, device, check, onClick) {
    var setting = {
        data: { simpleData: { enable: true } },
        check: { enable: check, chkboxType: { Y: "", N: "" } },
        async: { enable: true, url: childUrl, autoParam: ["id=parentFilePath"], otherParam: device, dataFilter: function (treeId, parent, res) { return TreeData(res); } },
        callback: { onClick: onClick }
    };
    var tree = $.fn.zTree.init($("#" + id), setting, []);
    $.post(url, device, function (res) { tree.addNodes(null, TreeData(res)); });
}

function TreeData(res) {
    if (!res.isSuccess) {
        ShowWarningAlert(res.message);
    }
    return res.data || [];
}

// 上传/下载结果: 失败时 message 为 HTML, 成功时逐条列出
function ShowResults(res) {
    $("#result").empty();
    if (!res.isSuccess) {
        ShowWarningAlert(res.message);
        return;
    }
    $.each(res.data, function (i, r) {
        $("#result").append($('<li class="list-group-item"></li>').addClass(r.isSuccess ? "text-success" : "text-danger")
            .html('<i class="fa ' + (r.isSuccess ? "fa-check" : "fa-times") + '" aria-hidden="true"></i> ' + (r.data ? r.data + " " : "") + (r.message || "")));
    });
}
