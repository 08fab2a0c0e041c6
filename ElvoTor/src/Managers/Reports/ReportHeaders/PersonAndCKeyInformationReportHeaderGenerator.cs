/*
 * Builds the page header and report header of a Telerik report for one person, adding a key
 * section only when the person is a user whose key is set. Generate stores its inputs in fields.
 * GenerateStyles then creates all of the text boxes and the logo picture box up front, and only
 * afterwards do GeneratePageHeader and GenerateReportHeader place those items into new sections.
 * The fields are shared state between the build step and the placement step, so the checks on
 * person type and key presence must match in both. Labels come from the language manager found
 * through the service locator, and values come from the person, the key and the report
 * information.
 */
using ElvoTor.Conversions;
using ElvoTor.DataModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using ElvoTor.ValueConverters.DateAndTime;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.ReportHeaders
{
    /// <summary>
    /// Keeps the state of one Generate call in its fields, and a later call on the same instance
    /// overwrites them.
    /// </summary>
    public class PersonAndCKeyInformationReportHeaderGenerator
    {
        /// <summary>
        /// Assigned as the Name of the report header section that GenerateReportHeader creates.
        /// </summary>
        private const string REPORT_HEADER_SECTION_NAME = "ReportHeaderSection";

        /// <summary>
        /// Copied from the report information in Generate and used as the first line of the page
        /// title.
        /// </summary>
        private string _reportTitle;
        /// <summary>
        /// The report passed to Generate; the style rule and both sections are added to this same
        /// instance, which is also the return value.
        /// </summary>
        private Report _report;
        /// <summary>
        /// Created by GenerateReportHeader; it is 7 cm tall when there is a key and 5 cm tall when
        /// there is not.
        /// </summary>
        private ReportHeaderSection _reportHeaderSection;
        /// <summary>
        /// Created by GeneratePageHeader with a 1 cm height, and it holds only the main title box.
        /// </summary>
        private PageHeaderSection _pageHeaderSection;
        /// <summary>
        /// Three-line title built by GenerateReportMainTitle and placed in the page header, so it
        /// repeats on each page.
        /// </summary>
        private TextBox _reportMainTitleTextBox;
        /// <summary>
        /// The title, label, logo and date boxes from here on are rebuilt by GenerateStyles on
        /// every call, whatever the person type is.
        /// </summary>
        private TextBox _reportHeaderPersonTitleTextBox;
        private TextBox _reportHeaderCKeyTitleTextBox;
        private PictureBox _reportHeaderLogoPictureBox;
        private TextBox _reportHeaderReportDateTimeTitleTextBox;
        private TextBox _reportHeaderReportDateAndTimeValueTextBox;
        private TextBox _reportHeaderPersonIDTitleTextBox;
        private TextBox _reportHeaderPersonNoTitleTextBox;
        private TextBox _reportHeaderPersonNameTitleTextBox;
        /// <summary>
        /// These eight key boxes and the key heading box are set only by
        /// GenerateReportHeaderCKeyInformation, which runs only when _cKey is non-null.
        /// </summary>
        private TextBox _cKeyNameTitleTextBox;
        private TextBox _cKeyMarkingTextBox;
        private TextBox _cKeyTypeTextBox;
        private TextBox _cKeyStatusTitleTextBox;
        private TextBox _cKeyTypeTitleTextBox;
        private TextBox _cKeyStatusTextBox;
        private TextBox _cKeyStatusLabelTextBox;
        private TextBox _cKeyStatusValueTextBox;
        /// <summary>
        /// These seven contact boxes are set by the employee or visitor builder and are placed only
        /// for those two person types; for any other type they keep whatever an earlier call left
        /// in them.
        /// </summary>
        private TextBox _personIDTitleTextBox;
        private TextBox _personNoTitleTextBox;
        private TextBox _personNameValueTextBox;
        private TextBox _personNameTitleTextBox;
        private TextBox _emailTitleTextBox;
        private TextBox _phoneValueTextBox;
        private TextBox _phoneTitleTextBox;

        /// <summary>
        /// Source of the report title, the header date and time, the company logo, the system
        /// number and the project name.
        /// </summary>
        private ReportInformation _reportInformation;
        /// <summary>
        /// The user's key, or null when the person is not a user; null also drops the key rows and
        /// the extra 2 cm of header height.
        /// </summary>
        private CKey _cKey;
        /// <summary>
        /// Person shown in the header; its type, user flag, name, email and phone are read.
        /// </summary>
        private Person _person;

        #region Constructores
        /// <summary>
        /// Takes no arguments; all inputs arrive through Generate.
        /// </summary>
        public PersonAndCKeyInformationReportHeaderGenerator() { }
        #endregion

        #region Métodos públicos

        /// <summary>
        /// Adds a page header and a report header for the given person to report, and returns that
        /// same report. reportInformation and person are dereferenced without checks, so neither
        /// may be null, and when person.IsUser is true person.User must be non-null as well.
        /// </summary>
        public Report Generate(Report report, ReportInformation reportInformation, Person person)
        {
            // The inputs are stored in fields before any builder runs, because every private
            // builder reads them from there instead of taking parameters.
            _report = report;
            _reportInformation = reportInformation;
            _reportTitle = reportInformation.ReportTitle;
            _person = person;
            // The key is read only for users. For other persons _cKey is cleared, and
            // the key section is built only when it is non-null.
            _cKey = _person.IsUser ? _person.User.CKey : null;

            // Must run before the two section methods: besides adding the font rule, it creates
            // every item those methods only place.
            GenerateStyles();
            // The page header is built and added first, so it comes before the report header in
            // report.Items.
            GeneratePageHeader();

            _report.Items.Add(_pageHeaderSection);

            // Reads the boxes that GenerateStyles created and the same _person and _cKey values,
            // so the sections match what was built.
            GenerateReportHeader();

            _report.Items.Add(_reportHeaderSection);
            // The caller gets back the object it passed in, now carrying the added style rule and
            // both sections.
            return _report;
        }

        #endregion

        #region Métodos privados

        /// <summary>
        /// Wraps the title box made by GenerateReportMainTitle in a 1 cm page header, so it depends
        /// on GenerateStyles having run in this call.
        /// </summary>
        private void GeneratePageHeader()
        {
            _pageHeaderSection = new PageHeaderSection
            {
                Height = Unit.Cm(1)
            };
            _pageHeaderSection.Items.Add(_reportMainTitleTextBox);
        }

        /// <summary>
        /// Places the earlier-built items into a new report header section. Its conditions mirror
        /// those in GenerateStyles, so each conditional group is added only in a call where it was
        /// also built.
        /// </summary>
        private void GenerateReportHeader()
        {
            _reportHeaderSection = new ReportHeaderSection();

            // With a key, the lowest key box starts at 6.25 cm and is 0.6 cm tall, so it ends at
            // 6.85 cm, inside 7 cm. Without a key, the lowest contact box ends at 3.75 + 0.6 =
            // 4.35 cm, inside 5 cm.
            _reportHeaderSection.Height = _cKey != null ? Unit.Cm(7) : Unit.Cm(5);
            _reportHeaderSection.Name = REPORT_HEADER_SECTION_NAME;

            // The person and number labels, the second-column labels, the logo and the date boxes
            // are added for every person type.
            _reportHeaderSection.Items.Add(_reportHeaderPersonTitleTextBox);
            _reportHeaderSection.Items.Add(_reportHeaderPersonNoTitleTextBox);
            _reportHeaderSection.Items.Add(_reportHeaderPersonIDTitleTextBox);
            _reportHeaderSection.Items.Add(_reportHeaderPersonNameTitleTextBox);
            _reportHeaderSection.Items.Add(_reportHeaderLogoPictureBox);
            _reportHeaderSection.Items.Add(_reportHeaderReportDateTimeTitleTextBox);
            _reportHeaderSection.Items.Add(_reportHeaderReportDateAndTimeValueTextBox);
            // Employees and visitors get the same seven boxes, because both builders fill the same
            // fields with the same layout; any other person type shows only the common top rows.
            if (_person.Type == ElvoTor.DataModel.SubModel.Person.PersonType.Employee || _person.Type == ElvoTor.DataModel.SubModel.Person.PersonType.Visitor)
            {
                _reportHeaderSection.Items.Add(_emailTitleTextBox);
                _reportHeaderSection.Items.Add(_personIDTitleTextBox);
                _reportHeaderSection.Items.Add(_personNameTitleTextBox);
                _reportHeaderSection.Items.Add(_personNoTitleTextBox);
                _reportHeaderSection.Items.Add(_personNameValueTextBox);
                _reportHeaderSection.Items.Add(_phoneTitleTextBox);
                _reportHeaderSection.Items.Add(_phoneValueTextBox);
            }

            // Tests the same _cKey that decided whether the key builder ran, so all nine key boxes
            // were set in this call whenever this branch is taken.
            if (_cKey != null)
                {
                    _reportHeaderSection.Items.Add(_reportHeaderCKeyTitleTextBox);
                    _reportHeaderSection.Items.Add(_cKeyNameTitleTextBox);
                    _reportHeaderSection.Items.Add(_cKeyMarkingTextBox);
                    _reportHeaderSection.Items.Add(_cKeyTypeTitleTextBox);
                    _reportHeaderSection.Items.Add(_cKeyTypeTextBox);
                    _reportHeaderSection.Items.Add(_cKeyStatusTitleTextBox);
                    _reportHeaderSection.Items.Add(_cKeyStatusTextBox);
                    _reportHeaderSection.Items.Add(_cKeyStatusLabelTextBox);
                    _reportHeaderSection.Items.Add(_cKeyStatusValueTextBox);
                }
        }

        /// <summary>
        /// Adds the report-wide font rule and then creates every header item; the order of the
        /// calls below does not matter, because each one fills its own fields.
        /// </summary>
        private void GenerateStyles()
        {
            // reportTypeStyleRule
            StyleRule reportTypeStyleRule = new StyleRule();
            // Type selectors match items by their class, so this rule covers every TextBox and
            // Table item in the report, not only the boxes built here.
            reportTypeStyleRule.Selectors.AddRange(new ISelector[]
            {
                new TypeSelector(typeof(TextBox)),
                new TypeSelector(typeof(Table))
            });
            reportTypeStyleRule.Style.Font.Name = "Segoe UI";
            // Added on each Generate call, so calling Generate twice on the same report adds a
            // second identical rule.
            _report.StyleSheet.AddRange(new StyleRule[] { reportTypeStyleRule });

            // The builders below read _reportTitle, _reportInformation, _person and _cKey, so they
            // must run after Generate has set those fields.
            GenerateReportMainTitle();
            GenerateReportHeaderPersonTitleTextBoxes();
            GenerateReportHeaderPersonValueTextBoxes();
            GenerateReportHeaderLogoPictureBox();
            GenerateReportHeaderReportDateTimeTitleTextBoxes();
            GenerateReportHeaderReportDateValueTextBoxes();
            // At most one of these two calls runs for a given person, and both fill the same seven
            // fields; any other type leaves those fields untouched.
            if (_person.Type == ElvoTor.DataModel.SubModel.Person.PersonType.Employee) GenerateReprotHeaderEmployeeSpecificPersonInformation();
            if (_person.Type == ElvoTor.DataModel.SubModel.Person.PersonType.Visitor) GenerateReportHeaderVisitorSpecificPersonInformation();
            // Guarded because the key builder reads Name, Marking, Type and Status from _cKey
            // without a null check.
            if (_cKey != null) GenerateReportHeaderCKeyInformation();
        }

        /// <summary>
        /// The title text is three lines joined by newlines: the report title, the page label with
        /// the system number, and the installation label with the project name. For title T, system
        /// number 12 and project P, this gives "T", then the page label and 12, then the
        /// installation label and P.
        /// </summary>
        private void GenerateReportMainTitle()
        {
            // Placed at the top-left corner, 18 cm wide, with a dashed 0.5 px border under the
            // text.
            _reportMainTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(0), Unit.Cm(0)),
                Size = new SizeU(Unit.Cm(18), Unit.Cm(0.6)),
                Value = _reportTitle + "\n" + GetPageTitle() + "\n" + GetReportMainTitle(),
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(11)
                    },
                    BorderStyle =
                    {
                        Bottom = BorderType.Dashed
                    },
                    BorderWidth =
                    {
                        Bottom = Unit.Pixel(0.5)
                    }
                }
            };
        }

        /// <summary>
        /// Builds the left column at x = 0: a bold 10 pt entity label on the 0.5 cm row and the
        /// person-number label under it on the 1 cm row.
        /// </summary>
        private void GenerateReportHeaderPersonTitleTextBoxes()
        {
            // Each Value lookup asks the service locator for the language manager and indexes it
            // by a language key, so the text is whatever that manager returns for the key when the
            // box is built.
            _reportHeaderPersonTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(0), Unit.Cm(0.5)),
                Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageEntity.Person],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10),
                        Bold = true
                    },
                    VerticalAlign = VerticalAlign.Top,
                    TextAlign = HorizontalAlign.Left
                }
            };
            // Same column and width as the box above, moved 0.5 cm down and not bold, so it reads
            // as a field label under the heading.
            _reportHeaderPersonNoTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(0), Unit.Cm(1)),
                Size = new SizeU(Unit.Cm(4), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageKeys.PersonNo],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10)
                    },
                    VerticalAlign = VerticalAlign.Top,
                    TextAlign = HorizontalAlign.Left
                }
            };
        }

        /// <summary>
        /// Builds the second column at x = 4.5 cm, 5 cm wide, on the same two rows as the first
        /// column; both boxes hold translated labels, not values read from the person.
        /// </summary>
        private void GenerateReportHeaderPersonValueTextBoxes()
        {
            _reportHeaderPersonIDTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(4.5), Unit.Cm(0.5)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageKeys.PersonID],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10),
                        Bold = true
                    },
                    VerticalAlign = VerticalAlign.Top,
                    TextAlign = HorizontalAlign.Left
                }
            };
            // Plain-weight box on the 1 cm row, following the same pattern as the first column.
            _reportHeaderPersonNameTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(4.5), Unit.Cm(1)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageKeys.PersonName],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10)
                    },
                    VerticalAlign = VerticalAlign.Top,
                    TextAlign = HorizontalAlign.Left
                }
            };
        }

        /// <summary>
        /// Puts the company logo on the right, from x = 14.5 to 17.7 cm and from y = 0.2 to 3.1 cm.
        /// Its bottom edge stays above the phone row at 3.25 cm, which covers the same horizontal
        /// range.
        /// </summary>
        private void GenerateReportHeaderLogoPictureBox()
        {
            // Stretch sizing scales the image to exactly 3.2 by 2.9 cm whatever its own
            // proportions, and the MIME type declares the data as PNG.
            _reportHeaderLogoPictureBox = new PictureBox
            {
                Location = new PointU(Unit.Cm(14.5), Unit.Cm(0.2)),
                MimeType = "image/png",
                Size = new SizeU(Unit.Cm(3.2), Unit.Cm(2.9)),
                Sizing = ImageSizeMode.Stretch,
                Value = _reportInformation.HeaderInformation.CompanyLogo
            };
        }

        /// <summary>
        /// Third column at x = 9.5 cm: a bold date label on the 0.5 cm row, paired with the value
        /// box built next on the 1 cm row.
        /// </summary>
        private void GenerateReportHeaderReportDateTimeTitleTextBoxes()
        {
            _reportHeaderReportDateTimeTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(9.5), Unit.Cm(0.5)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageKeys.Date],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10),
                        Bold = true
                    },
                    VerticalAlign = VerticalAlign.Top,
                    TextAlign = HorizontalAlign.Left
                }
            };
        }

        private void GenerateReportHeaderReportDateValueTextBoxes()
        {
            // The converter is called directly, with null for the target type, parameter and
            // culture, and its result is cast to string. A result that is not a string makes the
            // cast throw, while a null result passes through.
            _reportHeaderReportDateAndTimeValueTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(9.5), Unit.Cm(1)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = (string)new DateTimeToStringConverter().Convert(_reportInformation.HeaderInformation.ReportDateAndTime, null, null, null),
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10)
                    },
                    VerticalAlign = VerticalAlign.Top,
                    TextAlign = HorizontalAlign.Left
                }
            };
        }

        /// <summary>
        /// Builds the employee contact block: a 12 pt bold heading at 2.5 cm, then three label and
        /// value pairs in columns at x = 0, 6.5 and 12.5 cm, with labels on the 3.25 cm row and
        /// values on the 3.75 cm row. The columns pair the person-name label with the full name,
        /// the email label with the email, and the phone label with the phone number.
        /// </summary>
        private void GenerateReprotHeaderEmployeeSpecificPersonInformation()
        {
            // The heading uses the email label at 12 pt and is 10 cm wide, twice the width of the
            // column boxes under it.
            _emailTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(0), Unit.Cm(2.5)),
                Size = new SizeU(Unit.Cm(10), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageKeys.Email],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(12),
                        Bold = true
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            _personIDTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(0), Unit.Cm(3.25)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageKeys.PersonName],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10),
                        Bold =  true
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            // The full name comes from PersonUtils.GetPersonCompleteName, which receives the whole
            // person object.
            _personNameTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(0), Unit.Cm(3.75)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = new PersonUtils().GetPersonCompleteName(_person),
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10)
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            _personNoTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(6.5), Unit.Cm(3.25)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageKeys.Email],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10),
                        Bold = true
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            // Email and phone are shown as stored on the person, with no formatting applied here.
            _personNameValueTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(6.5), Unit.Cm(3.75)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = _person.Email,
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10)
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            _phoneTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(12.5), Unit.Cm(3.25)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageKeys.Phone],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10),
                        Bold = true
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            _phoneValueTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(12.5), Unit.Cm(3.75)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = _person.Phone,
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10)
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
        }

        /// <summary>
        /// Produces the same boxes, positions and texts as the employee builder; GenerateStyles
        /// calls this one for visitors, so a layout change made in only one of the two methods
        /// makes the two person types look different.
        /// </summary>
        private void GenerateReportHeaderVisitorSpecificPersonInformation()
        {
            _emailTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(0), Unit.Cm(2.5)),
                Size = new SizeU(Unit.Cm(10), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageKeys.Email],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(12),
                        Bold = true
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            _personIDTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(0), Unit.Cm(3.25)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageKeys.PersonName],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10),
                        Bold =  true
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            // Full name for visitors, computed the same way as for employees.
            _personNameTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(0), Unit.Cm(3.75)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = new PersonUtils().GetPersonCompleteName(_person),
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10)
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            _personNoTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(6.5), Unit.Cm(3.25)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageKeys.Email],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10),
                        Bold = true
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            _personNameValueTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(6.5), Unit.Cm(3.75)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = _person.Email,
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10)
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            // The phone column at x = 12.5 cm ends at 17.5 cm, inside the 18 cm title width.
            _phoneTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(12.5), Unit.Cm(3.25)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageKeys.Phone],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10),
                        Bold = true
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            _phoneValueTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(12.5), Unit.Cm(3.75)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = _person.Phone,
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10)
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
        }

        /// <summary>
        /// Builds the key block under the contact rows: a bold 12 pt key heading at 5 cm, then four
        /// label and value pairs in columns at x = 0, 5, 10 and 15 cm, with labels at 5.75 cm and
        /// values at 6.25 cm. The pairs are key name, marking, type and status.
        /// </summary>
        private void GenerateReportHeaderCKeyInformation()
        {
            _reportHeaderCKeyTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(0), Unit.Cm(5)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageEntity.CKey],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(12),
                        Bold = true
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            _cKeyNameTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(0), Unit.Cm(5.75)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageKeys.CKeyName],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10),
                        Bold =  true
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            // Shows the key's Name under the key-name label.
            _cKeyMarkingTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(0), Unit.Cm(6.25)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = _cKey.Name,
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10)
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            _cKeyTypeTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(5), Unit.Cm(5.75)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageKeys.CKeyMarking],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10),
                        Bold = true
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            // This box shows the key's Marking under the key-marking title.
            _cKeyTypeTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(5), Unit.Cm(6.25)),
                Size = new SizeU(Unit.Cm(5), Unit.Cm(0.6)),
                Value = _cKey.Marking,
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10)
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            // The last two columns are 3.5 cm wide instead of 5 cm, so the column at x = 15 cm
            // ends at 18.5 cm. This box holds the type label.
            _cKeyStatusTitleTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(10), Unit.Cm(5.75)),
                Size = new SizeU(Unit.Cm(3.5), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageKeys.Type],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10),
                        Bold = true
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            // The text shown for the key type is whatever CKeysConversions.CKeyTypeToString
            // returns for _cKey.Type.
            _cKeyStatusTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(10), Unit.Cm(6.25)),
                Size = new SizeU(Unit.Cm(3.5), Unit.Cm(0.6)),
                Value = CKeysConversions.CKeyTypeToString(_cKey.Type),
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10)
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            // Status label in the fourth column, paired with the converted status value on the row
            // below.
            _cKeyStatusLabelTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(15), Unit.Cm(5.75)),
                Size = new SizeU(Unit.Cm(3.5), Unit.Cm(0.6)),
                Value = ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageKeys.Status],
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10),
                        Bold = true
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
            // Status is converted the same way, through CKeyStatusToString.
            _cKeyStatusValueTextBox = new TextBox
            {
                Location = new PointU(Unit.Cm(15), Unit.Cm(6.25)),
                Size = new SizeU(Unit.Cm(3.5), Unit.Cm(0.6)),
                Value = CKeysConversions.CKeyStatusToString(_cKey.Status),
                Style =
                {
                    Font =
                    {
                        Size = Unit.Point(10)
                    },
                    VerticalAlign = VerticalAlign.Middle,
                    TextAlign = HorizontalAlign.Left
                }
            };
        }

        /// <summary>
        /// Second title line: the language manager's text for the page entity, a space, and the
        /// system number from the header information.
        /// </summary>
        private string GetPageTitle() => ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageEntity.Page] + " " + _reportInformation.HeaderInformation.SystemNumber;

        /// <summary>
        /// Third title line: the installation label from the language manager, a space, and the
        /// project name; both title helpers are called only from GenerateReportMainTitle.
        /// </summary>
        private string GetReportMainTitle() => ServiceLocator.Current.GetService<ILanguageManager>()[LanguageIndexes.LanguageEntity.Installation] + " " + _reportInformation.HeaderInformation.ProjectName;

        #endregion
    }
}
