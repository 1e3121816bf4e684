/*
 * Wraps one lazily created SQLite connection for the subject, word and setting tables. Callers get
 * it through Instance(), and the tables exist only after CreateTables has run. The async methods
 * each hand back the connection's task. A zero Id chooses insert over update, and deleting a
 * subject first removes its words.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Forms;

namespace ZalnoVex
{
    /// <summary>
    /// One SQLite connection to the database file in the documents folder, shared by the whole app.
    /// </summary>
    public class DatabaseHelper
    {
        /// <summary>
        /// Guards the lazy creation so that concurrent first calls to Instance() share one object.
        /// </summary>
        static readonly object _lock = new object();
        static DatabaseHelper _instance;
        readonly SQLiteAsyncConnection _connection;

        DatabaseHelper()
        {
            // The documents folder comes from the platform implementation of IDocumentsPath
            // registered with DependencyService.
            var path = Path.Combine(DependencyService.Get<IDocumentsPath>().GetDocumentsPath(), "ZalnoVex.db3");
            _connection = new SQLiteAsyncConnection(path);
        }

        public static DatabaseHelper Instance()
        {
            lock (_lock)
            {
                // Created on the first call and returned unchanged on later calls.
                return _instance ?? (_instance = new DatabaseHelper());
            }
        }

        public async Task CreateTables()
        {
            await _connection.CreateTableAsync<Subject>();
            await _connection.CreateTableAsync<Word>();
            await _connection.CreateTableAsync<Setting>();
        }

        public Task<List<Subject>> GetSubjects()
        {
            return _connection.Table<Subject>().ToListAsync();
        }

        public Task<Subject> GetSubjectById(int id)
        {
            // Resolves to null when no subject has that Id.
            return _connection.Table<Subject>().Where(s => s.Id == id).FirstOrDefaultAsync();
        }

        public Task SaveSubject(Subject subject)
        {
            // A zero Id means the subject is not stored yet, so it is inserted; any other Id
            // updates the row with that key.
            return subject.Id == 0 ? _connection.InsertAsync(subject) : _connection.UpdateAsync(subject);
        }

        /// <summary>
        /// Deletes the subject together with its words.
        /// </summary>
        public async Task DeleteSubject(Subject subject)
        {
            // Words are removed first, by SubjectId, so none are left pointing to a subject that
            // no longer exists.
            await _connection.Table<Word>().DeleteAsync(w => w.SubjectId == subject.Id);
            await _connection.DeleteAsync(subject);
        }

        public Task<List<Word>> GetWords(int subjectId)
        {
            return _connection.Table<Word>().Where(w => w.SubjectId == subjectId).ToListAsync();
        }

        public Task<List<Word>> GetFavoriteWords(int subjectId)
        {
            // Only the words of this subject that have IsFavorite set.
            return _connection.Table<Word>().Where(w => w.SubjectId == subjectId && w.IsFavorite).ToListAsync();
        }

        public Task SaveWord(Word word)
        {
            return word.Id == 0 ? _connection.InsertAsync(word) : _connection.UpdateAsync(word);
        }

        /// <summary>
        /// A word shown reversed is stored with its texts swapped back; the shown instance stays as
        /// it is.
        /// </summary>
        public Task UpdateWord(Word word, bool isReversed)
        {
            if (!isReversed)
            {
                return _connection.UpdateAsync(word);
            }

            // Example: a word shown reversed with OriginalWord "house" and TranslatedWord "huis"
            // is written as OriginalWord "huis" and TranslatedWord "house", so the row keeps its
            // stored direction.
            return _connection.UpdateAsync(new Word
            {
                Id = word.Id,
                SubjectId = word.SubjectId,
                OriginalWord = word.TranslatedWord,
                TranslatedWord = word.OriginalWord,
                IsFavorite = word.IsFavorite
            });
        }

        public Task DeleteWord(Word word)
        {
            return _connection.DeleteAsync(word);
        }
    }
}
