# Stands in for: the HSATA python command-line tool (SATA drives), which GaldaBex's HSATA console
# (src/PythonHandlers/FormHsas.cs) runs as `python hsata.py <command>`. The commands and the drive
# files it reads are those of hsas.py (beside it), for the SATA drives.
import sys

from hsas import main

if __name__ == "__main__":
    sys.exit(main("SATA", "hsata"))
