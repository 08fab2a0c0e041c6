using System;
using System.Linq;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils.KeySchedules;
using Xunit;

namespace ElvoTor.Tests.Utils
{
    public class KeyScheduleUtilsTests
    {
        private readonly KeyScheduleUtils utils = new KeyScheduleUtils();

        [Fact]
        public void StandardScheduleIsFiveBytesADayFromSundayAndDisabledDaysComeBackWithoutTimes()
        {
            var schedule = new KeyStandardSchedule();
            schedule.Monday = new KeyStandardScheduleDay { Enabled = true, FromTime = new DateTime(2020, 1, 1, 7, 30, 59), ToTime = new DateTime(2020, 1, 1, 18, 5, 0) };
            schedule.Saturday = new KeyStandardScheduleDay { Enabled = false, FromTime = new DateTime(2020, 1, 1, 9, 0, 0), ToTime = null };

            byte[] data = utils.KeyScheduleDataToBytes(KeyScheduleMode.Standard, schedule);

            Assert.Equal(35, data.Length);
            Assert.Equal(new byte[] { 1, 7, 30, 18, 5 }, new ArraySegment<byte>(data, 5, 5));
            Assert.Equal(new byte[] { 0, 9, 0, 255, 255 }, new ArraySegment<byte>(data, 30, 5));

            var back = (KeyStandardSchedule)utils.BytesToKeyScheduleData(KeyScheduleMode.Standard, data);
            Assert.True(back.Monday.Enabled);
            Assert.Equal(DateTime.MinValue.AddHours(7).AddMinutes(30), back.Monday.FromTime);
            Assert.Equal(DateTime.MinValue.AddHours(18).AddMinutes(5), back.Monday.ToTime);
            Assert.False(back.Saturday.Enabled);
            Assert.Null(back.Saturday.FromTime);
            Assert.False(back.Sunday.Enabled);
        }

        [Fact]
        public void AdvancedScheduleKeepsSlotCountAndSlotsAcrossDays()
        {
            var standard = new KeyStandardSchedule();
            standard.Tuesday = new KeyStandardScheduleDay { Enabled = true, FromTime = DateTime.MinValue.AddHours(8), ToTime = DateTime.MinValue.AddHours(12) };
            var schedule = utils.SimulateKeyStandardScheduleForKeyAdvancedSchedule(standard);
            schedule.Slots.Add(new KeyAdvancedScheduleSlot { FromDayOfWeek = ScheduleDayOfWeek.Friday, FromTime = DateTime.MinValue.AddHours(22), ToDayOfWeek = ScheduleDayOfWeek.Monday, ToTime = DateTime.MinValue.AddHours(6).AddMinutes(15) });

            byte[] data = utils.KeyScheduleDataToBytes(KeyScheduleMode.Advanced, schedule);

            Assert.Equal(new byte[] { 2, 0, 0, 0, 2, 8, 0, 2, 12, 0, 5, 22, 0, 1, 6, 15 }, data);
            var back = (KeyAdvancedSchedule)utils.BytesToKeyScheduleData(KeyScheduleMode.Advanced, data);
            Assert.Equal(2, back.Slots.Count);
            Assert.Equal(ScheduleDayOfWeek.Friday, back.Slots[1].FromDayOfWeek);
            Assert.Equal(ScheduleDayOfWeek.Monday, back.Slots[1].ToDayOfWeek);
            Assert.Equal(DateTime.MinValue.AddHours(6).AddMinutes(15), back.Slots[1].ToTime);

            Assert.Empty(utils.KeyScheduleDataToBytes(KeyScheduleMode.None, schedule));
            Assert.Null(utils.BytesToKeyScheduleData(KeyScheduleMode.None, data));
        }

        [Fact]
        public void AnEmptyAdvancedSlotComesBackWithoutTimes()
        {
            var schedule = new KeyAdvancedSchedule();
            schedule.Slots.Add(utils.CreateNullKeyAdvancedScheduleSlot());

            byte[] data = utils.KeyScheduleDataToBytes(KeyScheduleMode.Advanced, schedule);

            Assert.Equal(new byte[] { 1, 0, 0, 0, 254, 255, 255, 254, 255, 255 }, data);
            var back = (KeyAdvancedSchedule)utils.BytesToKeyScheduleData(KeyScheduleMode.Advanced, data);
            Assert.Null(back.Slots.Single().FromTime);
            Assert.Null(back.Slots.Single().ToTime);
        }
    }
}
