/*
 * Patient event IDs hashed from their names: entering, leaving, leaving in a rage, and being
 * cured.
 */
using AlkaidEngine;

public static class PatientEvent
{
    public static readonly int OnPatientEnter = StringId.StringToHash("OnPatientEnter");
    public static readonly int OnPatientLeave = StringId.StringToHash("OnPatientLeave");
    public static readonly int OnPatientRageLeave = StringId.StringToHash("OnPatientRageLeave");
    public static readonly int OnPatientCure = StringId.StringToHash("OnPatientCure");
}
