/*
 * Adds nothing: every field is inherited unchanged from ClsSc_StationOutBillMain.
 */
namespace Model
{
    public class ClsSc_StationEntrustOutBillMain : ClsSc_StationOutBillMain
    {
    }
}
