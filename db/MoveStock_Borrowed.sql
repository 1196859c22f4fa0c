-- Product tables other issues own, here with only the columns the OBDAREX stock-in and move-stock procedures use;
-- drop each when its owner's script is merged: Gy_BarCodeBill (the barcodes): production report.
create table Gy_BarCodeBill (HBarCode varchar(200) primary key, HMaterID bigint, HQty decimal(18,6) default 0, HBatchNo varchar(50), HPrice decimal(18,6) default 0)
GO
