/*
 * Medication order states; Unspecified is zero and is colored black by the converter.
 */
namespace NursingWorkStation.Features.Patients.PatientMedOrder
{
    public enum MedOrderStates
    {
        Unspecified = 0,
        Due = 1,
        Late = 2,
        Unable = 3
    }
}
