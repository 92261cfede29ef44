using LiteDB;
using SOLVORIO.WEBQA.Client.Models.About;
using SOLVORIO.WEBQA.Client.Models.History;
using System.Collections.Generic;
using System.Linq;

namespace SOLVORIO.WEBQA.Client.Infrastructure
{
    /// <summary>
    /// The local store: one LiteDB file holding the about information, the schedule tasks, the
    /// history records and one object of each settings type. Every call takes the same lock, so
    /// the schedule poller's thread and the UI can share one instance.
    /// </summary>
    public class WEBQADAL
    {
        private const string ValueField = "Value";
        private readonly LiteDatabase _db;
        private readonly object _lock = new object();

        public WEBQADAL(string fileName)
        {
            // A mapper of its own: stores built at once on several threads do not share LiteDB's global one.
            _db = new LiteDatabase(new ConnectionString { Filename = fileName, Connection = ConnectionType.Direct }, new BsonMapper());
        }

        public AboutInformation GetAboutInformation()
        {
            return Get<AboutInformation>() ?? new AboutInformation();
        }

        public void SetAboutInformation(AboutInformation about)
        {
            Set(about);
        }

        public List<Models.ScheduleTask> GetScheduleTasks()
        {
            return Load<List<Models.ScheduleTask>>("ScheduleTasks") ?? new List<Models.ScheduleTask>();
        }

        public void SetScheduleTasks(IEnumerable<Models.ScheduleTask> tasks)
        {
            Store("ScheduleTasks", tasks.ToList());
        }

        public void AddRecord(Record record)
        {
            lock (_lock)
            {
                _db.GetCollection<Record>("Records").Insert(record);
            }
        }

        public List<Record> GetRecords()
        {
            lock (_lock)
            {
                return _db.GetCollection<Record>("Records").FindAll().OrderBy(r => r.Id).ToList();
            }
        }

        public T Get<T>() where T : class
        {
            return Load<T>(typeof(T).Name);
        }

        public void Set<T>(T value) where T : class
        {
            Store(typeof(T).Name, value);
        }

        private T Load<T>(string name) where T : class
        {
            lock (_lock)
            {
                var document = _db.GetCollection(name).FindById(1);
                return document == null ? null : _db.Mapper.Deserialize<T>(document[ValueField]);
            }
        }

        private void Store<T>(string name, T value)
        {
            lock (_lock)
            {
                _db.GetCollection(name).Upsert(new BsonDocument { ["_id"] = 1, [ValueField] = _db.Mapper.Serialize(value) });
            }
        }
    }
}
