/*
 * Checks the fields of an electronic key and returns a CustomValidationResult for each check. The
 * parameterless result is what every passing path returns, and a result built from a localized
 * LanguageManager message reports a failure. Most public methods return success at once when
 * IgnoreValidations is set, then chain smaller checks so that only the first failure comes back.
 * Schedule validation dispatches on KeyScheduleMode: standard schedules are checked day by day,
 * and advanced schedules slot by slot, with a week-long minute mask shared across the slots of one
 * call to detect overlaps.
 */
using System;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.Validators.Base;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;

namespace ElvoTor.DataModel.Validators
{
    /// <summary>
    /// Validator for electronic keys. Its public methods can be called per field, as an editor
    /// would, or through the aggregate ValidateCard, ValidateKeySchedule and ValidateKeyValidity
    /// entry points.
    /// </summary>
    public class ElectronicKeyValidator : BaseEntityValidator
    {
        public ElectronicKeyValidator()
        {
        }

        public CustomValidationResult ValidateName(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // The length limit is checked first, so the special-character check only runs on
            // values that already fit DataModelSizes.ElectronicKeys.Name.
            CustomValidationResult validation = ValidateMaxLength(value, DataModelSizes.ElectronicKeys.Name);
            if (validation.Validated)
                validation = ValidateNoSpecialCharacters(value);

            return validation;
        }

        public CustomValidationResult ValidateMarking(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // Same two-step rule as the name: the length limit comes first and the character check
            // runs only if the length passes.
            CustomValidationResult validation = ValidateMaxLength(value, DataModelSizes.ElectronicKeys.Marking);
            if (validation.Validated)
                validation = ValidateNoSpecialCharacters(value);

            return validation;
        }

        public CustomValidationResult ValidateAltMarking(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // Uses its own size limit from DataModelSizes but otherwise follows the same order as
            // the name and marking checks.
            CustomValidationResult validation = ValidateMaxLength(value, DataModelSizes.ElectronicKeys.AltMarking);
            if (validation.Validated)
                validation = ValidateNoSpecialCharacters(value);

            return validation;
        }

        public CustomValidationResult ValidateNotes(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // Notes get no length limit here, only the special-character check.
            return ValidateNoSpecialCharacters(value);
        }

        public CustomValidationResult ValidateKeySchedule(KeyScheduleMode scheduleMode, object keyScheduleData)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // keyScheduleData is cast to the type that matches the mode, so the caller must pass a
            // KeyStandardSchedule for Standard and a KeyAdvancedSchedule for Advanced. A
            // mismatched object makes the cast throw InvalidCastException.
            if (scheduleMode == KeyScheduleMode.Standard)
                return ValidateKeyStandardSchedule((KeyStandardSchedule)keyScheduleData);

            if (scheduleMode == KeyScheduleMode.Advanced)
                return ValidateKeyAdvancedSchedule((KeyAdvancedSchedule)keyScheduleData);
            // Any other mode has no schedule data to check and passes.
            return new CustomValidationResult();
        }

        public CustomValidationResult ValidateValidityMode(KeyValidityMode validityMode, DateTime? validityFrom, DateTime? validityTo, HandOut handOut)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validation = new CustomValidationResult();

            // Dates matter only in FromTo mode; every other mode returns the initial passing
            // result unchanged.
            if (validityMode == KeyValidityMode.FromTo)
            {
                // The To check runs only if From passed, so the From message takes priority when
                // both dates are wrong.
                validation = ValidateValidityFrom(validityMode, validityFrom, validityTo);
                if (validation.Validated)
                    validation = ValidateValidityTo(validityMode, validityFrom, validityTo, handOut);
            }

            return validation;
        }

        public CustomValidationResult ValidateValidityFrom(KeyValidityMode validityMode, DateTime? validityFrom, DateTime? validityTo)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validation = new CustomValidationResult();

            if (validityMode != KeyValidityMode.FromTo)
                return new CustomValidationResult();

            // A missing From date fails here before any comparison is made.
            validation = ValidateMandatory(validityFrom);
            if (validation.Validated)
            {
                // The order comparison is skipped when To is unset or DateTime.MinValue, so From
                // can be filled in before To without reporting an error.
                if ((validityTo != null) && (validityTo != DateTime.MinValue))
                {
                    if (validityFrom > validityTo)
                        validation = new CustomValidationResult(LanguageManager[LanguageResources.SCHEDULE_FROM_TO]);
                }
            }

            if (validation.Validated)
            {
                // Runs only when the earlier checks passed. Any year before 1900 is rejected, for
                // example a From date in 1899 fails even if it precedes To.
                if (validityFrom.Value.Year < 1900)
                    validation = new CustomValidationResult(LanguageManager[LanguageResources.INCORRECT_VALIDITY_DATE]);
            }

            return validation;
        }

        public CustomValidationResult ValidateValidityTo(KeyValidityMode validityMode, DateTime? validityFrom, DateTime? validityTo, HandOut handOut)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            CustomValidationResult validation = new CustomValidationResult();

            if (validityMode != KeyValidityMode.FromTo)
                return new CustomValidationResult();

            // Mirror of ValidateValidityFrom, with To mandatory and From optional for the
            // comparison.
            validation = ValidateMandatory(validityTo);
            if (validation.Validated)
            {
                // From is compared only when it is set and not DateTime.MinValue; otherwise the
                // order and hand-in checks are skipped entirely.
                if ((validityFrom != null) && (validityFrom != DateTime.MinValue))
                {
                    if (validityFrom > validityTo)
                        validation = new CustomValidationResult(LanguageManager[LanguageResources.SCHEDULE_FROM_TO]);

                    if (validation.Validated)
                    {
                        if (handOut != null)
                        {
                            // A hand-in time of DateTime.MinValue counts as not yet handed in, so
                            // no upper bound applies.
                            if (handOut.HandInDateTime != DateTime.MinValue)
                            {
                                // The key cannot stay valid past its hand-in moment. For example,
                                // a To date of the 12th with a hand-in on the 10th fails.
                                if (validityTo > handOut.HandInDateTime)
                                    validation = new CustomValidationResult(LanguageManager[LanguageResources.VALIDITY_TO_CANT_BE_HIGHER_THAN_HAND_IN_DATE]);
                            }
                        }
                    }
                }
            }

            if (validation.Validated)
            {
                if (validityTo.Value.Year < 1900)
                    validation = new CustomValidationResult(LanguageManager[LanguageResources.INCORRECT_VALIDITY_DATE]);
            }

            return validation;
        }

        public CustomValidationResult ValidateKeyStandardScheduleDayFromTime(KeyStandardScheduleDay day)
        {
            // Disabled days are never checked, whatever times they hold. Unlike the field checks,
            // this method does not consult IgnoreValidations.
            if (!day.Enabled)
                return new CustomValidationResult();

            if (day.FromTime == null)
                return new CustomValidationResult(LanguageManager[LanguageResources.MANDATORY_FIELD]);

            if (day.ToTime != null)
            {
                // Both times are reduced to minutes since midnight, and equal times are rejected.
                // For example, 08:00 to 08:00 gives 480 >= 480 and fails.
                if (ToCompareInt(day.FromTime) >= ToCompareInt(day.ToTime))
                    return new CustomValidationResult(LanguageManager[LanguageResources.FROM_TO_VALUE_MUST_BE_SMALLER]);
            }

            return new CustomValidationResult();
        }

        public CustomValidationResult ValidateKeyStandardScheduleDayToTime(KeyStandardScheduleDay day)
        {
            if (!day.Enabled)
                return new CustomValidationResult();

            // Uses a different message than the From check so the editor can flag the To field
            // specifically.
            if (day.ToTime == null)
                return new CustomValidationResult(LanguageManager[LanguageResources.KEY_STANDARD_SCHEDULE_DAY_TO_TIME_MANDATORY]);

            if (day.FromTime != null)
            {
                if (ToCompareInt(day.FromTime) >= ToCompareInt(day.ToTime))
                    return new CustomValidationResult(LanguageManager[LanguageResources.FROM_TO_VALUE_MUST_BE_SMALLER]);
            }

            return new CustomValidationResult();
        }

        public CustomValidationResult ValidateKeyAdvancedScheduleSlotFromDayOfWeek(KeyAdvancedScheduleSlot slot)
        {
            // ScheduleDayOfWeek.None marks an unselected day and is treated as missing.
            if (slot.FromDayOfWeek == ScheduleDayOfWeek.None)
                return new CustomValidationResult(LanguageManager[LanguageResources.KEY_ADVANCED_SCHEDULE_SLOT_FROM_DAY_WEEK_MANDATORY]);

            return new CustomValidationResult();
        }

        public CustomValidationResult ValidateKeyAdvancedScheduleSlotFromTime(KeyAdvancedScheduleSlot slot)
        {
            if (slot.FromTime == null)
                return new CustomValidationResult(LanguageManager[LanguageResources.KEY_ADVANCED_SCHEDULE_SLOT_FROM_TIME_MANDATORY]);

            if (slot.ToTime != null)
            {
                // Day and time are combined into one week-minute value, so a slot may cross
                // midnight into a later day, but it must end strictly after it starts.
                if (ToCompareInt(slot.FromDayOfWeek, slot.FromTime) >= ToCompareInt(slot.ToDayOfWeek, slot.ToTime))
                    return new CustomValidationResult(LanguageManager[LanguageResources.KEY_ADVANCED_SCHEDULE_SLOT_FROM_TO_VALUE_MUST_BE_SMALLER]);
            }

            return new CustomValidationResult();
        }

        public CustomValidationResult ValidateKeyAdvancedScheduleSlotToDayOfWeek(KeyAdvancedScheduleSlot slot)
        {
            if (slot.ToDayOfWeek == ScheduleDayOfWeek.None)
                return new CustomValidationResult(LanguageManager[LanguageResources.KEY_ADVANCED_SCHEDULE_SLOT_TO_DAY_WEEK_MANDATORY]);

            return new CustomValidationResult();
        }

        public CustomValidationResult ValidateKeyAdvancedScheduleSlotToTime(KeyAdvancedScheduleSlot slot)
        {
            if (slot.ToTime == null)
                return new CustomValidationResult(LanguageManager[LanguageResources.KEY_ADVANCED_SCHEDULE_SLOT_TO_TIME_MANDATORY]);

            if (slot.FromTime != null)
            {
                // Same combined comparison as the From-time check, reported on the To side.
                if (ToCompareInt(slot.FromDayOfWeek, slot.FromTime) >= ToCompareInt(slot.ToDayOfWeek, slot.ToTime))
                    return new CustomValidationResult(LanguageManager[LanguageResources.KEY_ADVANCED_SCHEDULE_SLOT_FROM_TO_VALUE_MUST_BE_SMALLER]);
            }

            return new CustomValidationResult();
        }

        public CustomValidationResult ValidateKeyValidity(KeyValidityMode validityMode, DateTime? validityFrom, DateTime? validityTo, HandOut handOut)
        {
            // Each step runs only if the previous one passed, so the first failing message wins.
            // For modes other than FromTo, all three steps pass.
            CustomValidationResult validation = ValidateValidityMode(validityMode, validityFrom, validityTo, handOut);
            if (validation.Validated)
                validation = ValidateValidityFrom(validityMode, validityFrom, validityTo);
            if (validation.Validated)
                validation = ValidateValidityTo(validityMode, validityFrom, validityTo, handOut);

            return validation;
        }

        public CustomValidationResult ValidateArticleNumber(string value)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // Article numbers are only length-limited; special characters are allowed.
            return ValidateMaxLength(value, DataModelSizes.ElectronicKeys.ArticleNumber);
        }

        public CustomValidationResult ValidateEndRevalidation(DateTime endRevalidation, bool revalidable)
        {
            // A key that cannot be revalidated must leave the end date at DateTime.MinValue, the
            // empty value. This rule is checked even when IgnoreValidations is set.
            if (!revalidable && endRevalidation != DateTime.MinValue)
                return new CustomValidationResult(LanguageManager[LanguageResources.KEY_WITHOUT_REVALIDATION_END_REVALIDATION_MUST_BE_EMPTY]);

            return new CustomValidationResult();
        }

        public CustomValidationResult ValidateCard(ElectronicKey electronicKey)
        {
            if (IgnoreValidations)
                return new CustomValidationResult();

            // Runs the field checks in a fixed order (name, marking, alternate marking, notes,
            // article number) and returns the first failure. Schedule and validity are not covered
            // here.
            CustomValidationResult validation = ValidateName(electronicKey.Name);
            if (validation.Validated)
                validation = ValidateMarking(electronicKey.Marking);

            if (validation.Validated)
                validation = ValidateAltMarking(electronicKey.AltMarking);

            if (validation.Validated)
                validation = ValidateNotes(electronicKey.Notes);

            if (validation.Validated)
                validation = ValidateArticleNumber(electronicKey.ArticleNumber);

            return validation;
        }

        #region Private methods
        private CustomValidationResult ValidateKeyStandardSchedule(KeyStandardSchedule keyStandardSchedule)
        {
            CustomValidationResult validation = new CustomValidationResult();
            // Days are checked Monday through Sunday, and the first day that fails decides the
            // returned message.
            validation = ValidateKeyStandardScheduleHour(keyStandardSchedule.Monday);
            if (validation.Validated)
                validation = ValidateKeyStandardScheduleHour(keyStandardSchedule.Tuesday);

            if (validation.Validated)
                validation = ValidateKeyStandardScheduleHour(keyStandardSchedule.Wednesday);

            if (validation.Validated)
                validation = ValidateKeyStandardScheduleHour(keyStandardSchedule.Thursday);

            if (validation.Validated)
                validation = ValidateKeyStandardScheduleHour(keyStandardSchedule.Friday);

            if (validation.Validated)
                validation = ValidateKeyStandardScheduleHour(keyStandardSchedule.Saturday);

            if (validation.Validated)
                validation = ValidateKeyStandardScheduleHour(keyStandardSchedule.Sunday);

            return validation;
        }

        private CustomValidationResult ValidateKeyStandardScheduleHour(KeyStandardScheduleDay keyStandardDay)
        {
            // Combines the two public per-day checks: From must be present, then To, then From
            // must be strictly earlier than To.
            if (!keyStandardDay.Enabled)
                return new CustomValidationResult();

            if (keyStandardDay.FromTime == null)
                return new CustomValidationResult(LanguageManager[LanguageResources.MANDATORY_FIELD]);

            if (keyStandardDay.ToTime == null)
                return new CustomValidationResult(LanguageManager[LanguageResources.KEY_STANDARD_SCHEDULE_DAY_TO_TIME_MANDATORY]);

            if (ToCompareInt(keyStandardDay.FromTime) >= ToCompareInt(keyStandardDay.ToTime))
                return new CustomValidationResult(LanguageManager[LanguageResources.FROM_TO_VALUE_MUST_BE_SMALLER]);

            return new CustomValidationResult();
        }

        private CustomValidationResult ValidateKeyAdvancedScheduleSlotInternal(KeyAdvancedScheduleSlot slot)
        {
            // The order of these checks decides which message the user sees first. Days are
            // checked before times, and the range comparison is reached only when all four values
            // are set, which also keeps the casts in ToCompareInt from meeting a null time.
            if (slot.FromDayOfWeek == ScheduleDayOfWeek.None)
                return new CustomValidationResult(LanguageManager[LanguageResources.KEY_ADVANCED_SCHEDULE_SLOT_FROM_DAY_WEEK_MANDATORY]);

            if (slot.ToDayOfWeek == ScheduleDayOfWeek.None)
                return new CustomValidationResult(LanguageManager[LanguageResources.KEY_ADVANCED_SCHEDULE_SLOT_TO_DAY_WEEK_MANDATORY]);

            if (slot.FromTime == null)
                return new CustomValidationResult(LanguageManager[LanguageResources.KEY_ADVANCED_SCHEDULE_SLOT_FROM_TIME_MANDATORY]);

            if (slot.ToTime == null)
                return new CustomValidationResult(LanguageManager[LanguageResources.KEY_ADVANCED_SCHEDULE_SLOT_TO_TIME_MANDATORY]);

            if (ToCompareInt(slot.FromDayOfWeek, slot.FromTime) >= ToCompareInt(slot.ToDayOfWeek, slot.ToTime))
                return new CustomValidationResult(LanguageManager[LanguageResources.KEY_ADVANCED_SCHEDULE_SLOT_FROM_TO_VALUE_MUST_BE_SMALLER]);

            return new CustomValidationResult();
        }

        private CustomValidationResult ValidateKeyAdvancedSchedule(KeyAdvancedSchedule keyAdvancedSchedule)
        {
            // One byte per minute of a seven-day week (7 × 1440 = 10080). The mask is created once
            // per call, so overlaps are detected between slots of the same schedule only.
            byte[] scheduleMask = new byte[10080];
            int slotsCount = keyAdvancedSchedule.Slots.Count;
            for (int i = 0; i < slotsCount; i++)
            {
                // Each slot is fully validated before it is marked. This guarantees non-null times
                // and a start before the end, so the marking loop gets a positive range.
                CustomValidationResult validation = ValidateKeyAdvancedScheduleSlotInternal(keyAdvancedSchedule.Slots[i]);
                if (!validation.Validated)
                    return validation;

                // Slots are marked in list order, so the slot reported as already used is the
                // later one of any overlapping pair.
                bool slotAlreadyDefined = ValidateKeyAdvancedScheduleSlotAlreadyDefined(scheduleMask, keyAdvancedSchedule.Slots[i]);
                if (slotAlreadyDefined)
                    return new CustomValidationResult(LanguageManager[LanguageResources.KEY_ADVANCED_SCHEDULE_SLOT_ALREADY_USED]);
            }

            return new CustomValidationResult();
        }

        private int ToCompareInt(ScheduleDayOfWeek scheduleDayOfWeek, DateTime? time)
        {
            // Minutes from the start of the day value's week position. For example, a day value of
            // 1 at 08:30 gives 1440 + 480 + 30 = 1950. The casts assume a non-null time, which
            // callers check first.
            return (((int)scheduleDayOfWeek * 1440) +
                    (((DateTime)time).Hour * 60) +
                    ((DateTime)time).Minute);
        }

        private bool ValidateKeyAdvancedScheduleSlotAlreadyDefined(byte[] scheduleMask, KeyAdvancedScheduleSlot slot)
        {
            // Offsets are one less than the week-minute values, and the range is half-open. For
            // example, 1950 to 1980 marks indices 1949 to 1978, which is 30 minutes.
            int offsetSlotFromTime = ToCompareInt(slot.FromDayOfWeek, slot.FromTime) - 1;
            int offsetSlotToTime = ToCompareInt(slot.ToDayOfWeek, slot.ToTime) - 1;
            for (int i = offsetSlotFromTime; i < offsetSlotToTime; i++)
            {
                // When the start value is 0 the offset is -1, and every iteration is skipped, so
                // such a slot marks nothing and never reports an overlap.
                if (offsetSlotFromTime == -1)
                    continue;

                // A minute already set by an earlier slot means overlap. Slots that only touch,
                // where one ends where the next begins, do not collide because the end index is
                // exclusive.
                if (scheduleMask[i] > 0)
                    return true;

                scheduleMask[i] = 1;
            }

            return false;
        }

        private int ToCompareInt(DateTime? date)
        {
            // A null time maps to -1, below every real time, although the shown callers check for
            // null before calling.
            if (date == null)
                return -1;

            // Minutes since midnight, 0 to 1439. For example, 09:15 gives 9 × 60 + 15 = 555. The
            // date part is ignored.
            return (((DateTime)date).Hour * 60) +
                    ((DateTime)date).Minute;
        }

        #endregion Private methods
    }
}
