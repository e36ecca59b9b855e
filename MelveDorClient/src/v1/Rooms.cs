/*
 * Lists, reads, creates, renames and deletes rooms. Creation is nested under a company path, and
 * the rest are addressed by room id. Updates send only the room's name, so no other Room field is
 * written back.
 */
using MelveDor.Client.v1.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveDor.Client.v1
{
    public class Rooms : _Base
    {

        public Rooms(string url, string partnerKey) : base(url, partnerKey)
        {
        }

        public async Task<ListResults<Room>> GetRoomsAsync(long? companyId = null, bool? isDeleted = null)
        {
            var p = new Dictionary<string, object>();
            if (companyId.HasValue)
                p.Add("company_id", companyId.Value);
            if (isDeleted.HasValue)
                p.Add("is_deleted", isDeleted.Value);
            var results = await GetListAsync<Room>("v1/rooms", null, p);
            // No paging parameters are sent, so Page and PerPage are overwritten to present the
            // response as one page holding every returned room.
            results.Page = 1;
            results.PerPage = int.MaxValue;
            return results;
        }

        public async Task<Room> GetRoomAsync(long id)
        {
            IDictionary<string, string> segs = new Dictionary<string, string>();
            segs.Add("room_id", id.ToString().ToLower());
            return await GetOneAsync<Room>("v1/rooms/{room_id}", segs);
        }

        public async Task<Room> CreateRoomAsync(long companyId, string name)
        {
            IDictionary<string, string> segs = new Dictionary<string, string>();
            // The company id fills the {room_id} placeholder, which sits in the company position
            // of this path.
            segs.Add("room_id", companyId.ToString());
            return await PostAsync<Room>("v1/companies/{room_id}/rooms", new { name = name }, segs);
        }

        public async Task<Room> UpdateRoomAsync(Room room)
        {
            var segs = new Dictionary<string, string>();
            segs.Add("room_id", room.Id.ToString().ToLower());
            return await PutAsync<Room>("v1/rooms/{room_id}", new { name = room.Name }, segs);
        }

        /// <summary>
        /// This overload takes a long, so the inner call with a string path and a dictionary
        /// resolves to the inherited DeleteAsync rather than back to this method.
        /// </summary>
        public async Task DeleteAsync(long roomId)
        {
            var segs = new Dictionary<string, string>();
            segs.Add("room_id", roomId.ToString().ToLower());
            await DeleteAsync("v1/rooms/{room_id}", segs);
        }
    }
}
