# 打印本机的CPU、主板、硬盘编号，每行以CN/BN/SN开头，供HardwareInfo生成授权码
import os, subprocess, sys


def wmic(cls, field):
    out = subprocess.run(["wmic", cls, "get", field], capture_output=True, text=True).stdout.split()
    return out[1] if len(out) > 1 else ""


def read(path):
    try:
        with open(path) as f:
            return f.read().strip()
    except OSError:
        return ""


if sys.platform == "win32":
    cpu, board, disk = wmic("cpu", "ProcessorId"), wmic("baseboard", "SerialNumber"), wmic("diskdrive", "SerialNumber")
else:
    cpu = read("/etc/machine-id")
    board = read("/sys/class/dmi/id/board_serial")
    disks = sorted(d for d in os.listdir("/sys/block") if not d.startswith(("loop", "ram")))
    disk = next((s for s in (read(f"/sys/block/{d}/device/serial") for d in disks) if s), "")
sys.stdout.write("CN%s\r\nBN%s\r\nSN%s\r\n" % (cpu, board, disk))
