/// <summary>
/// Hands out sequential actor IDs: staff counting from 0, patients from 1000, each call returning
/// the value and then incrementing it.
/// </summary>
public static class ActorIDGenerator
{
    private static int idStaffStart = 0;
    private static int idPatientStart = 1000;
    
   
    public static int MakeStaffID()
    {
        return idStaffStart++;
    }
    
    public static int MakePatientID()
    {
        return idPatientStart++;
    }
}
