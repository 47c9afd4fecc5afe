/*
 * Bit flags for queue call states that combine; for example, Queued | Connected gives 3, and no
 * member has the value 0.
 */
namespace PriviTro {
    [System.Flags]
    public enum QueueCallType {
        Queued = 1,
        Connected = 2,
        Disconnected = 4,
        Lost = 8,
        Aborted = 16,
        Voicemail = 32,
        VoicemailFinished = 64,
        Callback = 128,
        Active = 256
    }
}
