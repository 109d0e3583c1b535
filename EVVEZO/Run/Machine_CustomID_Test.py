# 打印本机的CPU、主板、硬盘编号，每行以CN/BN/SN开头，供HardwareInfo生成授权码
import subprocess, sys


def wmic(cls, field):
    out = subprocess.run(["wmic", cls, "get", field], capture_output=True, text=True).stdout.split()
    return out[1] if len(out) > 1 else ""


cpu, board, disk = wmic("cpu", "ProcessorId"), wmic("baseboard", "SerialNumber"), wmic("diskdrive", "SerialNumber")
sys.stdout.write("CN%s\r\nBN%s\r\nSN%s\r\n" % (cpu, board, disk))
