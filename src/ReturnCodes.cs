namespace CableProwler.Code
{
    /// <summary>
    /// Results of Bootloader_Utils.CyBtldr_Program. A failed ReadData, WriteData or
    /// OpenConnection is reported as CYRET_ERR_COMM_MASK ORed with that call's own error code.
    /// </summary>
    internal enum ReturnCodes
    {
        CYRET_SUCCESS = 0x00,
        CYRET_ERR_FILE = 0x01,      // the firmware file cannot be read
        CYRET_ERR_DATA = 0x02,      // a line of the file is not hex in the expected layout
        CYRET_ERR_CHECKSUM = 0x03,  // a row's checksum does not match its bytes
        CYRET_ERR_DEVICE = 0x04,    // the device's silicon ID is not the file's
        CYRET_ERR_COMM_MASK = 0x2000
    }
}
