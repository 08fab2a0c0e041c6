/*
 * Reads the next employee and visitor numbers from a result row into a Counters object.
 * GenerateFieldIndexes first turns the two column names into ordinals, and Read reuses them.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class CountersFieldIndexer : IDatabaseFieldIndexer
    {
        public int NextEmployeeNumber = -1;
        public int NextVisitorNumber = -1;

        /// <summary>
        /// Only NextEmployeeNumber is checked, so this reports whether GenerateFieldIndexes stored
        /// an ordinal other than -1 for that one column.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return NextEmployeeNumber != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            NextEmployeeNumber = rows.GetFieldIndex(EConstants.CN_NEXT_EMPLOYEE_NUMBER);
            NextVisitorNumber = rows.GetFieldIndex(EConstants.CN_NEXT_VISITOR_NUMBER);
        }

        public Counters Read(IDatabaseRows rows)
        {
            using var ignorer = new ValidationsIgnorer();
            return new Counters
            {
                NextEmployeeNumber = rows.GetInteger(NextEmployeeNumber),
                NextVisitorNumber = rows.GetInteger(NextVisitorNumber)
            };
        }
    }
}
