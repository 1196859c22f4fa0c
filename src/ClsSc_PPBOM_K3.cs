/*
 * Reads a production feed bill from the K3 tables PPBom and PPBomEntry into omodel and DetailColl
 * for display. ShowBill loads the header row by FInterID and stops with a not-found message when
 * there is none. Otherwise it copies selected header columns, then clears DetailColl and adds one
 * detail model per entry row in FEntryID order. The constructor sets the table names, title and
 * bill type that the base bill class reads.
 */
using System;
using System.Collections.Generic;
using Pub_Class;
using System.Data;
using SQLHelper;
using Model;
using DBUtility;


namespace DAL
{
    public class ClsSc_PPBom_K3:ClsXt_BaseBill 
    {

        
        /// <summary>
        /// Header of the last shown bill; ShowBill writes into this same instance rather than
        /// replacing it.
        /// </summary>
        public Model.ClsSc_PPBomMain_K3  omodel = new Model.ClsSc_PPBomMain_K3 ();
        /// <summary>
        /// Entry rows of the last shown bill in FEntryID order, rebuilt on each ShowBill call that
        /// finds the header.
        /// </summary>
        public List<Model.ClsSc_PPBomSub_K3> DetailColl = new List<Model.ClsSc_PPBomSub_K3>();

        public ClsSc_PPBom_K3()
        {
            //本项的属性必须设置，字值与原单据开始相同
            this.MvarItemKeySub = "PPBomEntry";//单据后续表名
            this.MvarItemKeySub2 = "";//单据后续2表名
            this.MvarItemKeySub3 = "";//单据后续3表名
            this.MvarItemKeySub4 = "";//单据后续4表名
            
            this.MvarItemKey = "PPBom";//单据表名
            this.MvarReportTitle  = "生产投料单";
            this.BillType = "88";//单据类型
        }

        /// <summary>
        /// The finalizer only drops the reference to the detail list; it releases nothing else.
        /// </summary>
        ~ClsSc_PPBom_K3()
        {
             this.DetailColl = null;
        }
        /// <summary>
        /// 【修改单据】
        /// </summary>
        /// <param name="lngBillKey">需要修改的单据的ID</param>
        /// <param name="sReturn">失败后返返回失败信息</param>
        /// <returns></returns>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            return true;
        }
        public override bool AddBill(ref string sReturn)
        {
            return true;
        }
        /// <summary>
        /// 【显示单据】
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {    
                // Both queries go through a ClsCNK3 instance created for this call rather than a
                // connection held by the class, and the bill key is spliced into the SQL as a
                // number.
                ClsCNK3 oCnK3 = new ClsCNK3 ();
                DataSet DS1 = oCnK3.RunProcReturn ("Select * from PPBom Where FInterID=" + lngBillKey + "", "PPBom");	
                // On a missing header the method returns false with the message set and leaves
                // omodel and DetailColl as they were.
                if (DS1.Tables[0].Rows.Count == 0)	
                {		
                    sReturn = "单据未找到！";		
                    return false ;
                }

                // Only the listed header columns are copied.
                omodel.FICMOInterID = ClsPub.isLong (DS1.Tables[0].Rows[0]["FICMOInterID"]);
                omodel.FOrderBillNo = DS1.Tables[0].Rows[0]["FOrderBillNo"].ToString().Trim();
                omodel.FBillNo = DS1.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
                omodel.FDate = ClsPub.isDate(DS1.Tables[0].Rows[0]["FDate"]);
                omodel.FItemID = ClsPub.isLong(DS1.Tables[0].Rows[0]["FItemID"]);
                omodel.FWorkShop = ClsPub.isLong(DS1.Tables[0].Rows[0]["FWorkShop"]);
                omodel.FUnitID = ClsPub.isLong(DS1.Tables[0].Rows[0]["FUnitID"]);
                omodel.FAuxQty = ClsPub.isDoule(DS1.Tables[0].Rows[0]["FAuxQty"]);
                omodel.FBillerID = ClsPub.isLong(DS1.Tables[0].Rows[0]["FBillerID"]);
                omodel.FCheckerID = ClsPub.isLong(DS1.Tables[0].Rows[0]["FCheckerID"]);
                omodel.FCheckDate = ClsPub.isDate(DS1.Tables[0].Rows[0]["FCheckDate"]);
                
             

                // Entries are fetched by the same FInterID; when there are none, DetailColl ends
                // up empty while the method still reports success.
                DataSet DS = oCnK3.RunProcReturn("Select * from PPBomEntry Where FInterID=" + lngBillKey + " order by FEntryID ", "PPBomEntry");
                // Clearing first keeps repeated calls from appending onto the previous bill's
                // rows.
                DetailColl.Clear();
                for (int i = 0; i <= DS.Tables[0].Rows.Count - 1; i++)
                {
                    Model.ClsSc_PPBomSub_K3 model = new Model.ClsSc_PPBomSub_K3();

                    // Each entry value is turned into text before conversion, so a DBNull column
                    // reaches ClsPub as an empty string; the K3 FInterID and FEntryID are stored
                    // in HInterID and HEntryID.
                    model.HInterID = ClsPub.isLong(DS.Tables[0].Rows[i]["FInterID"].ToString());
                    model.HEntryID = ClsPub.isLong(DS.Tables[0].Rows[i]["FEntryID"].ToString());
                    model.FItemID = ClsPub.isLong(DS.Tables[0].Rows[i]["FItemID"].ToString());
                    model.FMaterielType = ClsPub.isLong(DS.Tables[0].Rows[i]["FMaterielType"].ToString());
                    model.FQtyScrap = ClsPub.isDoule(DS.Tables[0].Rows[i]["FQtyScrap"].ToString());
                    model.FUnitID = ClsPub.isLong(DS.Tables[0].Rows[i]["FUnitID"].ToString());
                    model.FBOMInPutAuxQTY = ClsPub.isDoule(DS.Tables[0].Rows[i]["FBOMInPutAuxQTY"].ToString());
                    model.FScrap = ClsPub.isDoule(DS.Tables[0].Rows[i]["FScrap"].ToString());
                    model.FAuxQtyLoss = ClsPub.isDoule(DS.Tables[0].Rows[i]["FAuxQtyLoss"].ToString());
                    model.FAuxQtyPick = ClsPub.isDoule(DS.Tables[0].Rows[i]["FAuxQtyPick"].ToString());
                    model.FAuxQtyMust = ClsPub.isDoule(DS.Tables[0].Rows[i]["FAuxQtyMust"].ToString());
                    model.FAuxStockQty = ClsPub.isDoule(DS.Tables[0].Rows[i]["FAuxStockQty"].ToString());
                    model.FDisCardAuxQty = ClsPub.isDoule(DS.Tables[0].Rows[i]["FDisCardAuxQty"].ToString());
                    model.FSendItemDate = ClsPub.isDate(DS.Tables[0].Rows[i]["FSendItemDate"].ToString());
                    model.FStockID = ClsPub.isLong(DS.Tables[0].Rows[i]["FStockID"].ToString());
                    model.FSPID = ClsPub.isLong(DS.Tables[0].Rows[i]["FSPID"].ToString());
                    // Text columns are trimmed, so trailing padding from the database does not
                    // reach the model.
                    model.FBatchNo = DS.Tables[0].Rows[i]["FBatchNo"].ToString().Trim();
                    model.FBackFlush = ClsPub.isLong(DS.Tables[0].Rows[i]["FBackFlush"].ToString());
                    model.FOPerID = ClsPub.isLong(DS.Tables[0].Rows[i]["FOPerID"].ToString());
                    model.FMachinePos =ClsPub.isLong( DS.Tables[0].Rows[i]["FMachinePos"].ToString());
                    model.FNote = DS.Tables[0].Rows[i]["FNote"].ToString().Trim();
                    model.FAuxQtySupply = ClsPub.isDoule(DS.Tables[0].Rows[i]["FAuxQtySupply"].ToString());
                    model.FOperSN = ClsPub.isLong(DS.Tables[0].Rows[i]["FOperSN"].ToString());
                    model.FBomInterID = ClsPub.isLong(DS.Tables[0].Rows[i]["FBomInterID"].ToString());
                    model.FPositionNo = DS.Tables[0].Rows[i]["FPositionNo"].ToString().Trim();
                    model.FItemSize = DS.Tables[0].Rows[i]["FItemSize"].ToString().Trim();
                    model.FItemSuite = DS.Tables[0].Rows[i]["FItemSuite"].ToString().Trim();
                           
                    DetailColl.Add(model);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                // The message is stored in sReturn before rethrowing, so a caller that catches can
                // still read it; DetailColl may then hold only the rows added before the failure.
                sReturn = ex.Message;
                throw ex ;
            }
        }
    }
}
