/*
 * Stores and reads a single point-of-sale setting row holding the device type and address. SetPos
 * updates that row, or inserts it when none exists; GetPos returns defaults when none exists.
 */
using quavivo.Model;
using quavivo.Serializer;

namespace ralvito.api.service;

public class Settingervices : IDisposable
{
    private ralvito.api.Context.ralvitoDbContext _db;

    public Settingervices(ralvito.api.Context.ralvitoDbContext db)
    {
        _db = db;
    }

    public bool SetPos(PosSettingSerializer obj)
    {
        // SingleOrDefault throws if the table holds more than one row, so this code keeps the
        // table at a single row.
        PosSetting pos = _db.PosSetting.SingleOrDefault();
        bool insert = false;
        if (pos == null)
        {
            insert = true;
            pos = new PosSetting();
        }
        pos.Address = obj.Address;
        pos.Pos = obj.Pos;
        if (insert)
        {
            _db.PosSetting.Add(pos);
        }
        // One SaveChanges covers both the update case and the insert case.
        _db.SaveChanges();
        return true;
    }

    public async Task<PosSettingRsponseSerializer> GetPos()
    {
        var pos = _db.PosSetting.SingleOrDefault();
        if (pos == null)
        {
            return new PosSettingRsponseSerializer(new PosSettingSerializer
            {
                Address = "",
                Pos = ralvito.Domains.PosType.AsaniPardakht
            }, true, "");
        }
        return new PosSettingRsponseSerializer(new PosSettingSerializer
        {
            Address = pos.Address,
            Pos = pos.Pos
        }, true, "");
    }

    public void Dispose()
    {
    }
}
