/*
 * Two recording modes; NoRecording is the default value of zero.
 */
namespace PriviTro {
    public enum RecordingModes {
        NoRecording,
        Recording
    }
}
