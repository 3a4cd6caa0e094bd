// Replaces the SmartFoxServer 1.x client library's data types (SmartFoxClientAPI.Data: Room, User, SFSObject).
namespace SmartFoxClientAPI.Data
{
    public class Room
    {
        readonly int id;
        readonly string name;

        internal Room(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int GetId()
        {
            return id;
        }

        public string GetName()
        {
            return name;
        }
    }

    public class User
    {
    }

    public class SFSObject
    {
    }
}
