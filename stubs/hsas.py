# Stands in for: the HSAS python command-line tool (SAS drives), which GaldaBex's HSAS console
# (src/PythonHandlers/FormHsas.cs) runs as `python hsas.py <command>`. hsata.py uses it for SATA.
#
# Drives: the drive folders of the GALDABEX_DRIVES folder, else of drives/ beside this script,
# numbered as stubs/Interlib/SimulatedDrive.cs numbers them (sub-folders holding drive.txt, sorted
# by name, 1-based, all interfaces counted). Only the drives of this tool's interface are listed.
#
# Commands:
#   help             the commands
#   scan             one line per drive: ID:<nn> [<interface>] [<firmware>] [<blocks>] [<serial>] <model>
#   select <id>      remembers the drive in <script>.selected beside the script
#   show identity    model, serial, firmware of the selected drive
#   show capacity    blocks and block size of the selected drive (drive.txt)
# SAS identity comes from 12.hex (standard Inquiry) and 120180.hex (VPD 80h), SATA identity from
# ec.hex (IDENTIFY DEVICE).
import os
import sys

HERE = os.path.dirname(os.path.abspath(__file__))


def drives_root():
    return os.environ.get("GALDABEX_DRIVES") or os.path.join(HERE, "drives")


def read_hex(folder, name):
    data = bytearray()
    with open(os.path.join(folder, name)) as f:
        for line in f:
            for token in line.split("#", 1)[0].split():
                data += bytes.fromhex(token if len(token) % 2 == 0 else "0" + token)
    return bytes(data)


def read_settings(folder):
    values = {}
    with open(os.path.join(folder, "drive.txt")) as f:
        for line in f:
            if "=" in line and not line.strip().startswith("#"):
                key, value = line.split("=", 1)
                values[key.strip().lower()] = value.strip()
    return values


def ata_string(data, offset, length):
    swapped = bytearray()
    for i in range(offset, offset + length, 2):
        swapped += bytes([data[i + 1], data[i]])
    return swapped.decode("ascii", "replace").strip()


def identity(drive):
    """(model, serial, firmware) read the way the drive answers them."""
    folder = drive["folder"]
    if drive["interface"] == "SAS":
        inquiry = read_hex(folder, "12.hex")
        vpd80 = read_hex(folder, "120180.hex")
        model = (inquiry[8:16].decode("ascii").strip() + " " + inquiry[16:32].decode("ascii").strip()).strip()
        return model, vpd80[4:4 + vpd80[3]].decode("ascii").strip(), inquiry[32:36].decode("ascii").strip()
    data = read_hex(folder, "ec.hex")
    return ata_string(data, 54, 40), ata_string(data, 20, 20), ata_string(data, 46, 8)


def all_drives():
    root = drives_root()
    names = sorted(n for n in os.listdir(root) if os.path.isfile(os.path.join(root, n, "drive.txt"))) if os.path.isdir(root) else []
    drives = []
    for number, name in enumerate(names, 1):
        folder = os.path.join(root, name)
        settings = read_settings(folder)
        drives.append({"id": number, "folder": folder, "settings": settings,
                       "interface": settings.get("interface", "").upper()})
    return drives


def scan_line(drive):
    model, serial, firmware = identity(drive)
    return "ID:%02d [%s] [%s] [%s] [%s] %s" % (drive["id"], drive["interface"], firmware,
                                               drive["settings"].get("blocks", "0"), serial, model)


def main(interface, tool):
    state = os.path.join(HERE, tool + ".selected")
    drives = [d for d in all_drives() if d["interface"] == interface]
    words = sys.argv[1:]
    command = " ".join(words).lower()
    if command in ("", "help"):
        print("%s: commands for %s drives" % (tool, interface))
        print("  help           this text")
        print("  scan           list the drives")
        print("  select <id>    pick a drive")
        print("  show identity  model, serial, firmware")
        print("  show capacity  blocks, block size")
        return 0
    if command == "scan":
        for drive in drives:
            print(scan_line(drive))
        return 0
    if words[0].lower() == "select":
        found = [d for d in drives if len(words) > 1 and words[1].isdigit() and d["id"] == int(words[1])]
        if not found:
            print("No %s drive with ID %s" % (interface, " ".join(words[1:])))
            return 1
        with open(state, "w") as f:
            f.write(os.path.basename(found[0]["folder"]))
        print("Selected " + scan_line(found[0]))
        return 0
    selected = open(state).read().strip() if os.path.isfile(state) else ""
    found = [d for d in drives if os.path.basename(d["folder"]) == selected]
    if not found:
        print("No drive selected: select <id> first")
        return 1
    drive = found[0]
    if command == "show identity":
        model, serial, firmware = identity(drive)
        print("Model:         " + model)
        print("Serial number: " + serial)
        print("Firmware:      " + firmware)
    elif command == "show capacity":
        print("Blocks:        " + drive["settings"].get("blocks", "0"))
        print("Block size:    " + drive["settings"].get("blocksize", "512"))
    else:
        print("Unknown command: %s (see help)" % " ".join(words))
        return 1
    return 0


if __name__ == "__main__":
    sys.exit(main("SAS", "hsas"))
