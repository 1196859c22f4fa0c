/*
 * Adds HAuditFlag to the fields of the temporary ponderation row.
 */
namespace Model
{
    public class ClsKF_PonderationBillMain_Audit_Temp : ClsKF_PonderationBillMain_Temp
    {
        public bool HAuditFlag;
    }
}
