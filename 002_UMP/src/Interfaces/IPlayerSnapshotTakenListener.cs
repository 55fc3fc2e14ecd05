/*
 * Callback receiving the file path of a newly taken snapshot.
 */
namespace UMP.Interfaces
{
    public interface IPlayerSnapshotTakenListener
    {
        void OnPlayerSnapshotTaken(string path);
    }
}
