namespace ObsaTec.OSV.FDF {
    /// <summary>
    /// The values are implicit, so Manage is 0 and the default.
    /// </summary>
    public enum FDFManagerMode {
        Manage,
        FirmwareSelection
    }
    public enum FDFTreeMode {
        Generate, // Tree is on the Generation dialog
        Manage, // Tree is on the Management dialog
        Selection // Tree is on the Main dialog for selection
    }
}
