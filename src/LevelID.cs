/*
 * A level number made of a main part FirID and a sub-part SecID, printed as FirID-SecID. It
 * supports value equality and stepping to the next sub-level.
 */
using System;

[Serializable]
public struct LevelID {

    public LevelID(int f, int s) { FirID = f; SecID = s; }

    const string TostringFmt = "{0}-{1}";

    public int FirID;
    public int SecID;

    public int UniqueID {
        // 3-2 gives 32, and this stays distinct only while SecID stays within 0 to 9.
        get { return FirID * 10 + SecID; }
    }

    public void SetID(int f,int s) { FirID = f;SecID = s; }

    public LevelID AddSec()
    {
        // Changes this value and returns a copy: 2-3 becomes 2-4, and 2-5 becomes 3-1 because
        // SmallLvCountPerLv is 5.
        if (SecID >= Const.SmallLvCountPerLv){
            SecID = 1;
            FirID++;
        }
        else {
            SecID++;
        }
        return this;
    }

    public LevelID BackToSec1()
    {
        SecID = 1;
        return this;
    }

    public LevelID GetNextID()
    {
        // Works on a fresh copy, so the current value is left unchanged.
        return (new LevelID(FirID, SecID)).AddSec();
    }

    public override string ToString()
    {
        return string.Format(TostringFmt, FirID, SecID);
    }

    public override bool Equals(object obj)
    {
        if (!(obj is LevelID))
        {
            return false;
        }

        LevelID tmp = (LevelID)obj;
        return tmp.FirID == FirID && tmp.SecID == SecID;
    }

    public override int GetHashCode()
    {
        var hashCode = -1351829038;
        hashCode = hashCode * -1521134295 + FirID.GetHashCode();
        hashCode = hashCode * -1521134295 + SecID.GetHashCode();
        return hashCode;
    }

    public static bool operator ==(LevelID left, LevelID right)
    {
        return left.FirID == right.FirID && left.SecID == right.SecID;
    }


    public static bool operator !=(LevelID left, LevelID right)
    {
        return left.FirID != right.FirID || left.SecID != right.SecID;
    }
}
