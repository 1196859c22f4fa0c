/*
 * Adds nothing: every field is inherited unchanged from ClsSc_StationInBillMain.
 */
namespace Model
{
    public class ClsSc_StationEntrustInBillMain : ClsSc_StationInBillMain
    {
    }
}
