/*
 * Redefines the two stored procedures that page through Events newer than the sync markers, so
 * that both return the newest events first. One takes an offset and a limit; the other always
 * starts at the first row and takes only a limit. Apart from that, both share the same column list
 * and filter.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2201_2300
{
    [DBUpdateInformation(2212, "Modify event retrieval to order in descending date")]
    public class DBUpdate_2212 : DBUpdateBase
    {
        public DBUpdate_2212() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // A row passes the WHERE only when its Timestamp is later than all eight @LastSyncInfo
            // values, since NOT(a OR b ...) is true only when every comparison is false. Under SQL
            // three-valued logic, a NULL parameter makes its comparison unknown, so one NULL among
            // them excludes every row. ID, SyncDTMs and TimestampMobileKey come back as whole
            // seconds since the DATEDIFF literal; a value one day later gives 86400. With
            // Timestamp DESC, @OffsetClause 100 and @LimitClause 50 return the 101st to 150th
            // newest matching events.
            int updated = connection.CreateQuery(@"ALTER PROCEDURE GetEventsWithOptionalDateLessOrEqualThanLastSyncInfoAndWithLimitAndOffset(@LastSyncInfo1 datetime2, @LastSyncInfo2 datetime2, @LastSyncInfo3 datetime2, @LastSyncInfo4 datetime2, @LastSyncInfo5 datetime2, @LastSyncInfo6 datetime2, @LastSyncInfo7 datetime2, @LastSyncInfo8 datetime2, @LimitClause int, @OffsetClause int) AS SELECT DATEDIFF(SECOND, '1970-01-01 00:00:00', ID) AS ID, Timestamp, Type, Source, DATEDIFF(SECOND, '1970-01-01 00:00:00', SyncDTMs) AS SyncDTMs, ProcessEventReferenceID, ProcessReference, ProcessReferenceDetails, BRISANIAWebManagerTransmissionCode, BRISANIAWebManagerCenterID, BRISANIAWebManagerCenterIDRefreshValue, CardOrQRCodeOutputOptionType, MechanicalKeyID, ElvoTorSlotID, ElectronicKeyID, TransponderCode, DATEDIFF(SECOND, '1970-01-01 00:00:00', TimestampMobileKey) AS TimestampMobileKey, DeliverySealing, CardCode, QRCode, PersonID, ExecutionCounter, FunctionType, ResultType, BreakIn, BackgroundColor, ForegroundColor, AppIndex FROM Events WHERE NOT (CAST(Timestamp as datetime2) <= CAST(@LastSyncInfo1 as datetime2) OR CAST(Timestamp as datetime2) <= CAST(@LastSyncInfo2 as datetime2) OR CAST(Timestamp as datetime2) <= CAST(@LastSyncInfo3 as datetime2) OR CAST(Timestamp as datetime2) <= CAST(@LastSyncInfo4 as datetime2) OR CAST(Timestamp as datetime2) <= CAST(@LastSyncInfo5 as datetime2) OR CAST(Timestamp as datetime2) <= CAST(@LastSyncInfo6 as datetime2) OR CAST(Timestamp as datetime2) <= CAST(@LastSyncInfo7 as datetime2) OR CAST(Timestamp as datetime2) <= CAST(@LastSyncInfo8 as datetime2)) ORDER BY Timestamp DESC OFFSET @OffsetClause ROWS FETCH NEXT @LimitClause ROWS ONLY;").Execute();

            // Same query with the offset fixed at 0, so it returns the @LimitClause newest
            // matching events.
            int updated2 = connection.CreateQuery(@"ALTER PROCEDURE GetEventsWithOptionalDateLessOrEqualThanLastSyncInfoAndWithLimit(@LastSyncInfo1 datetime2, @LastSyncInfo2 datetime2, @LastSyncInfo3 datetime2, @LastSyncInfo4 datetime2, @LastSyncInfo5 datetime2, @LastSyncInfo6 datetime2, @LastSyncInfo7 datetime2, @LastSyncInfo8 datetime2, @LimitClause int) AS SELECT DATEDIFF(SECOND, '1970-01-01 00:00:00', ID) AS ID, Timestamp, Type, Source, DATEDIFF(SECOND, '1970-01-01 00:00:00', SyncDTMs) AS SyncDTMs, ProcessEventReferenceID, ProcessReference, ProcessReferenceDetails, BRISANIAWebManagerTransmissionCode, BRISANIAWebManagerCenterID, BRISANIAWebManagerCenterIDRefreshValue, CardOrQRCodeOutputOptionType, MechanicalKeyID, ElvoTorSlotID, ElectronicKeyID, TransponderCode, DATEDIFF(SECOND, '1970-01-01 00:00:00', TimestampMobileKey) AS TimestampMobileKey, DeliverySealing, CardCode, QRCode, PersonID, ExecutionCounter, FunctionType, ResultType, BreakIn, BackgroundColor, ForegroundColor, AppIndex FROM Events WHERE NOT (CAST(Timestamp as datetime2) <= CAST(@LastSyncInfo1 as datetime2) OR CAST(Timestamp as datetime2) <= CAST(@LastSyncInfo2 as datetime2) OR CAST(Timestamp as datetime2) <= CAST(@LastSyncInfo3 as datetime2) OR CAST(Timestamp as datetime2) <= CAST(@LastSyncInfo4 as datetime2) OR CAST(Timestamp as datetime2) <= CAST(@LastSyncInfo5 as datetime2) OR CAST(Timestamp as datetime2) <= CAST(@LastSyncInfo6 as datetime2) OR CAST(Timestamp as datetime2) <= CAST(@LastSyncInfo7 as datetime2) OR CAST(Timestamp as datetime2) <= CAST(@LastSyncInfo8 as datetime2)) ORDER BY Timestamp DESC OFFSET 0 ROWS FETCH NEXT @LimitClause ROWS ONLY;").Execute();
        }
    }
}
