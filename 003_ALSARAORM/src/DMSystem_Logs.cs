namespace ALSARA.ORM
{
    /// <summary>
    /// A table of the database that no code here reads; it is not part of the model.
    /// </summary>
    public class DMSystem_Logs
    {
    }
}
