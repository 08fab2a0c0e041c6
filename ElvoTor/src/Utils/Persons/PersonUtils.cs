using ElvoTor.DataModel;
using System;
using System.Windows;
using System.Windows.Media;

namespace ElvoTor.Utils.Persons
{
    public class PersonUtils
    {
        /// <summary>
        /// Returns the non-empty parts joined by single spaces, with a trailing space. For example,
        /// "Ann", null and "Lee" give "Ann Lee ", and a null person gives "".
        /// </summary>
        public string GetPersonCompleteName(Person person)
        {
            if (person == null) return "";

            string name = "";
            name += person.FirstName;
            if (!String.IsNullOrEmpty(person.FirstName)) name += " ";
            name += person.MiddleName;
            if (!String.IsNullOrEmpty(person.MiddleName)) name += " ";
            name += person.LastName;
            if (!String.IsNullOrEmpty(person.LastName)) name += " ";
            return name;
        }

        /// <summary>
        /// Finds the best index matching alphabetical order based on a person last name
        /// </summary>
        /// <param name="personList">The person list</param>
        /// <param name="newPerson">A person (doesn't exist in the list)</param>
        /// <returns>The index where the person should be inserted, or -1 if it goes at the end of the list</returns>
        public int FindNewPersonIndexInToSortedList(System.Collections.ObjectModel.ObservableCollection<Person> personList, Person newPerson)
        {
            // Assumes the list is already sorted by LastName, ignoring case under the invariant
            // culture, with ties broken by ascending ID.
            int count = personList.Count;
            for (int i = 0; i < count; i++)
            {
                int cresult = String.Compare(personList[i].LastName, newPerson.LastName, StringComparison.InvariantCultureIgnoreCase);
                if (cresult < 0) continue; // People whom string is "lower" go later in the list
                else if (cresult == 0)
                {
                    // When last names are equal, the new person goes before the first entry with a
                    // higher ID, so lower IDs come first.
                    if (personList[i].ID > newPerson.ID) return i; // The less recent go further to the top of the list
                    else continue; // keep searching in the list
                }
                else return i;
            }
            // -1 means the person goes at the end, not that nothing was found.
            return -1;
        }

        /// <summary>
        /// Finds the position index, where a given person must be
        /// </summary>
        /// <param name="personList">The list where the search is being made</param>
        /// <param name="person">The person to reallocate</param>
        /// <returns>The original index of the person, and the position index of where it should be</returns>
        public (int, int) FindReallocationPersonIndexInToSortedList(System.Collections.ObjectModel.ObservableCollection<Person> personList, Person person)
        {
            // Falls back to matching by ID when the same instance is not in the list. If neither
            // matches, currentIndex stays -1 and the list accesses below throw.
            int currentIndex = personList.IndexOf(person);

            if (currentIndex == -1)
            {
                int n = personList.Count;
                for (int i = 0; i < n; i++)
                {
                    if (personList[i].ID == person.ID)
                    {
                        currentIndex = i;
                        break;
                    }
                }
            }

            // The person is already in place when the left neighbour is not greater and the right
            // neighbour is not smaller, comparing last name and then ID.
            bool bleftSideOk = true;
            if (currentIndex > 0)
            {
                int cresult = String.Compare(personList[currentIndex - 1].LastName, person.LastName, StringComparison.InvariantCultureIgnoreCase);
                if (cresult > 0) bleftSideOk = false; // People whom string is "lower" go later in the list
                if (cresult == 0)
                {
                    if (personList[currentIndex - 1].ID > person.ID) bleftSideOk = false;
                }
            }

            bool brightSideOk = true;
            if (bleftSideOk)
            {
                if (currentIndex < personList.Count - 1)
                {
                    int cresult = String.Compare(personList[currentIndex + 1].LastName, person.LastName, StringComparison.InvariantCultureIgnoreCase);
                    if (cresult < 0) brightSideOk = false;
                    // People whom string is "lower" go later in the list
                    if (cresult == 0)
                    {
                        if (personList[currentIndex + 1].ID < person.ID) brightSideOk = false;
                    }
                }
            }

            if (bleftSideOk && brightSideOk) return (currentIndex, currentIndex);


            // The person is removed for a moment so the search does not find its own entry. It is
            // put back at the old index, so the list comes back unchanged.
            personList.RemoveAt(currentIndex); // We won't need any kind of reset, because we don't modify the inner list (nop are allowed).  it has already been loaded and sorted at this point
            // newIndex is calculated on the list without the person, so it is valid for an insert
            // after a removal, and -1 means the end.
            int newIndex = this.FindNewPersonIndexInToSortedList(personList, person);
            personList.Insert(currentIndex, person);

            return (currentIndex, newIndex);
        }

        /// <summary>
        /// Obtain the corresponding solid background color brushe for certain person type
        /// </summary>
        /// <param name="personType">The person type (Employee or Visitor)</param>
        /// <returns>The solid color brush, for the requested person type, or null, if nothing was found</returns>
        public SolidColorBrush PersonTypeToBackgroundColorForReport(DataModel.SubModel.Person.PersonType personType,bool isExcel)
        {
            // Throws if a resource key is missing. Only employees use a different brush for Excel
            // output. Other person types give null.
            switch (personType) 
            {
                case DataModel.SubModel.Person.PersonType.Employee:
                    {
                        if(isExcel)
                        {
                            return (SolidColorBrush)Application.Current.FindResource("appReport_userBrush_color_employee");
                        }
                        else
                        {
                            return (SolidColorBrush)Application.Current.FindResource("appReport_userBrush_color_employeeNonExcel");
                        }
                    }
                case DataModel.SubModel.Person.PersonType.Visitor:
                    {
                        return (SolidColorBrush)Application.Current.FindResource("appReport_userBrush_color_visitor");
                    }
            }
            return null;
        }
    }
}
