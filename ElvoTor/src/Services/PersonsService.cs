/*
 * Caches one system's persons and keeps four views of them in step: the sorted base entity
 * collection, the employee and visitor lists, and a dictionary keyed by the upper-cased person
 * number for number lookups. CheckDataLoaded runs before each lookup, create, update and delete,
 * and reloads when the requested system differs from the cached one. Create, update and delete
 * change only these in-memory views. The transceiver is written to only when loading renames
 * duplicate numbers. SetDataMode and GetPersonFilterForReport handle a separate list supplied by
 * the caller.
 */
using ElvoTor.Services.Base;
using ElvoTor.DataModel;
using ElvoTor.Types.UI;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Utils.Persons;

namespace ElvoTor.Services
{
	public class PersonsService : DataServiceBase<Person, int>, IPersonsService
	{
		private IPersonsTransceiver Transceiver
		{
			get
			{
				if (_transceiver == null)
				{
					_transceiver = ServiceLocator.Current.GetService<IPersonsTransceiver>();
				}

				return _transceiver;
			}
		}
		private IPersonsTransceiver _transceiver;

#region Private Fields

		private bool IsMainView;
		private ObservableCollection<Person> _personEmployees = new ObservableCollection<Person>();
		private ObservableCollection<Person> _personVisitors = new ObservableCollection<Person>();
		/// <summary>
		/// Keys are Number.ToUpperInvariant(), so "ab1" and "AB1" count as the same number.
		/// </summary>
		private Dictionary<string, Person> _personDictionary = new Dictionary<string, Person>();

		private ObservableCollection<Person> _persons = new ObservableCollection<Person>();

		/// <summary>
		/// System of the last completed load. It starts at 0, which CheckDataLoaded treats as
		/// having no persons to load.
		/// </summary>
		private int _loadedIdSystem;

#endregion Private Fields

#region Initialization

		public PersonsService() : base(ListEntityType.Persons)
		{
		}

		public ObservableCollection<Person> GetPersonFilterForReport()
		{
			return _persons;
		}
		/// <summary>
		/// Stores the caller's list as it is; GetPersonFilterForReport returns it without loading
		/// anything.
		/// </summary>
		public void SetDataMode(ObservableCollection<Person> baseList, bool filtered)
		{
			this._persons = baseList;
			this.IsMainView = filtered;
		}

        public ObservableCollection<Person> GetPersonsBySystem(int idSystem)
		{
			CheckDataLoaded( idSystem);
			return Entities;
		}

		public ObservableCollection<Person> GetEmployeesBySystem(int idSystem)
		{
			CheckDataLoaded(idSystem);
			return _personEmployees;
		}

        public ObservableCollection<Person> GetVisitorsBySystem(int idSystem)
		{
			CheckDataLoaded(idSystem);
			return _personVisitors;
		}

		/// <summary>
		/// True when the number is taken and either idPerson is 0 or the holder has another ID.
		/// With "A1" held by person 5, idPerson 0 gives true, 5 gives false and 9 gives true.
		/// </summary>
		public bool ExistsPersonNumber(int idSystem, string personNumber, int idPerson)
		{
			CheckDataLoaded(idSystem);
			if (_personDictionary.TryGetValue(personNumber.ToUpperInvariant(), out Person person))
			{
				if (idPerson == 0) 
				{ 
					return true;
				}
                if (person.ID != idPerson && idPerson != 0)
				{ 
					return true;
				}
			}
			return false;
		}
        public bool ExistsPersonNumber(int idSystem, string personNumber)
        {
            CheckDataLoaded(idSystem);
            if (_personDictionary.TryGetValue(personNumber.ToUpperInvariant(), out Person person))
            {
                return true;
            }
            return false;
        }

        public Person GetPersonByNumber(int idSystem, string personNumber)
		{
			CheckDataLoaded(idSystem);
			if (_personDictionary.TryGetValue(personNumber.ToUpperInvariant(), out Person person))
			{
				return person;
			}
			return null;

		}


		/// <summary>
		/// Dictionary.Add throws on a number already in use, ignoring case, before any list is
		/// touched. Persons that are neither employee nor visitor go only into the entity
		/// collection.
		/// </summary>
		public void CreatePerson(Person person)
		{
			CheckDataLoaded(person.IDSystem);
			_personDictionary.Add(person.Number.ToUpperInvariant(), person);
			InsertSorted(person);
			if (person.Type == PersonType.Employee)
			{
				InsertSorted(person , _personEmployees);
			}
            if (person.Type == PersonType.Visitor)
            {
				InsertSorted(person, _personVisitors);
            }

        }

		public void UpdatePerson(Person person)
		{
			CheckDataLoaded(person.IDSystem);
            //remove del diccionario la antigua key
            for (int i = 0; i < _personDictionary.Count; i++)
            {
                if (_personDictionary.Values.ElementAt(i).ID == person.ID)
                {                    
					bool Found = _personDictionary.Remove(_personDictionary.ElementAt(i).Key);
                }
            }
            //insertamos en el diccionario
            _personDictionary.Add(person.Number.ToUpperInvariant(), person);
			UpdatePlace(person);
		}
		public void DeletePerson(Person person)
        {
			CheckDataLoaded(person.IDSystem);
			// The dictionary entry is looked up by the person's current number.
			if (_personDictionary.TryGetValue(person.Number.ToUpperInvariant(), out Person personToDelete))
			{
				bool Found = _personDictionary.Remove(person.Number.ToUpperInvariant());
			}
			RemoveEntity(person);
			if (person.Type == PersonType.Employee)
			{
				bool Found = _personEmployees.Remove(person);

			}
			if (person.Type == PersonType.Visitor)
			{
				bool Found = _personVisitors.Remove(person);

			}
		}
        public Person GetPersonByID(int idSystem, int idPerson)
		{
			CheckDataLoaded(idSystem);
			return GetByID(idPerson);
		}
	

		/// <summary>
		/// _loadedIdSystem is kept, so an empty cache still remembers the last loaded system.
		/// </summary>
		public void Reset(int idSystem)
		{
			_personDictionary.Clear();
			_personVisitors.Clear();
			_personEmployees.Clear();
			this.ClearEntities();
            this.DataLoaded = false;
		}

		/// <summary>
		/// Which system is loaded is inferred from the first cached person; with nothing cached, the
		/// system of the last load decides.
		/// </summary>
		private void CheckDataLoaded(int idSystem)
		{
			// With cached persons from system 3 and a call with 4, Reset runs and systemChanged
			// forces the fetch, skipping the DataLoaded and zero-system checks. With an empty
			// cache, a different _loadedIdSystem only clears DataLoaded, so the zero-system check
			// still applies.
			bool systemChanged = false;
			if (_personDictionary.Count != 0)
			{

				if (_personDictionary.ElementAt(0).Value.IDSystem != idSystem)
				{
					Reset(idSystem);
					systemChanged = true;
				}
			}
			else if (_loadedIdSystem != idSystem)
			{
				DataLoaded = false;
			}
			if (!systemChanged)
			{
				if (DataLoaded)
				{
					return;
				}
				if (idSystem == 0)
				{
					//sin sistemas no hay ninguna persona
					return;
				}
			}

			try
			{
				LoadingData = true;
                ObservableCollection<Person> persons = Transceiver.GetPersonsBySystem(idSystem);
				int number = persons.Count;
				// Reset inside the try empties all views before they are refilled; the count was
				// read first.
				Reset(idSystem);
				for (int i = 0; i < number; i++)
				{
					int chart = 1;
					string numberold = persons[i].Number;

					//asegurarse que no hay 2 personas con el mismo numero
                    while (_personDictionary.TryGetValue(persons[i].Number.ToUpperInvariant(), out Person value))
                    {
                        persons[i].Number = numberold + "_" + chart.ToString();
						Transceiver.UpdatePerson(persons[i]);
						chart++;
                    }
					AddEntity(persons[i]);
					_personDictionary.Add(persons[i].Number.ToUpperInvariant(), persons[i]);
					if (persons[i].Type == PersonType.Employee)
					{
						_personEmployees.Add(persons[i]);
					}
					if (persons[i].Type == PersonType.Visitor)
					{
						_personVisitors.Add(persons[i]);
					}
				}

				_loadedIdSystem = idSystem;
				DataLoaded = true;
			}
			finally
			{
				LoadingData = false;
			}
		}

		/// <summary>
		/// A result of -1 from the finder means append; otherwise the person is inserted at the
		/// returned index to keep the collection sorted.
		/// </summary>
		void InsertSorted(Person person)
		{
			PersonUtils PersonUtils = new PersonUtils();
			int index = PersonUtils.FindNewPersonIndexInToSortedList(this.Entities, person);
            if (index == -1) AddEntity(person);
            else InsertEntity(index, person);

        }
		void InsertSorted(Person person, ObservableCollection<Person> persons)
		{
			PersonUtils PersonUtils = new PersonUtils();
			int index = PersonUtils.FindNewPersonIndexInToSortedList(persons, person);
			if (index == -1) persons.Add(person);
			else persons.Insert(index, person);

		}

        /// <summary>
        /// Equal indexes mean the person already sits in place. Otherwise the person is removed and
        /// reinserted at Item2, or appended when Item2 is -1.
        /// </summary>
        void UpdatePlace(Person Person)
        {
            PersonUtils PersonUtils = new PersonUtils();
            var ResultadoIndex = PersonUtils.FindReallocationPersonIndexInToSortedList(this.Entities, Person);
			if (ResultadoIndex.Item1 == ResultadoIndex.Item2)
			{
				//no muevas nada
				return;
			}

			RemoveEntity(Person);
			if (ResultadoIndex.Item2 != -1)
			{
				InsertEntity(ResultadoIndex.Item2, Person);
			}
			else
			{
				AddEntity(Person);
			}
        }
		#endregion Initialization
	}
}
