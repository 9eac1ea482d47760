/*
 * Lists progress and outcome states for loading and deleting configuration files.
 */
namespace ObsaTec.OSV.Custom {
    public enum LoadStates {
        LoadingAllConfigs,
        LoadingFile,
        LoadedFile,
        LoadFileFailed,
        LoadedAllFiles,
        LoadAllConfigsFailed,
        DeleteFailed,
        DeleteSucceeded
    }
}
