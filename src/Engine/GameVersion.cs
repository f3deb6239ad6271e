/*
 * Four-part dotted version number (main.sub.tiny.atomic) that can be parsed, copied, compared and
 * bumped. Parts are compared in order from main to atomic, and Equals and GetHashCode use all
 * four. The == and != operators are not overloaded, so they compare references; use Equals to
 * compare values.
 */
using System;
using UnityEngine;
namespace Engine
{
	public class GameVersion
	{
		public int main;
		public int sub;
		public int tiny;
        public int atomic;

		public GameVersion()
		{
		}
		
		public void Copy(GameVersion v)
		{
			main = v.main;
			sub = v.sub;
			tiny = v.tiny;
            atomic = v.atomic;
		}
		
		public bool IsZero()
		{
			return main==0 && sub == 0 && tiny == 0&&atomic==0;
		}
		
		public static GameVersion Create(string version)
		{
			GameVersion v = new GameVersion();
			if (version != null)
			{
				string[] parts = version.Split('.');
				if (parts.Length == 4)
				{
					v.main = int.Parse(parts[0]);
					v.sub = int.Parse(parts[1]);
					v.tiny = int.Parse(parts[2]);
                    v.atomic = int.Parse(parts[3]);
				}
			}
			else
            {
                v.main = v.sub = v.tiny = v.atomic = 0;
			}
			return v;
		}
		
		public override bool Equals(object obj)
		{
			GameVersion v = obj as GameVersion;
			return 	v != null && v.main == main && v.sub == sub && v.tiny == tiny && v.atomic==atomic;
		}
		
		public override int GetHashCode()
		{
			return ((main * 31 + sub) * 31 + tiny) * 31 + atomic;
		}

        public override string ToString()
        {
            return main.ToString() + '.' + sub + '.' + tiny + '.' + atomic;
        }

        public static bool operator >(GameVersion v0, GameVersion v1)
		{
			if (v0.main > v1.main) {
				return true;
			}
			else if(v0.main < v1.main) {
				return false;
			}

			if (v0.sub > v1.sub) {
				return true;
			}
			else if(v0.sub < v1.sub) {
				return false;
			}

			if (v0.tiny > v1.tiny) {
				return true;
			}
			else if(v0.tiny < v1.tiny) {
				return false;
			}

            return v0.atomic > v1.atomic;
		}

		public static bool operator <(GameVersion v0, GameVersion v1)
		{
			// Less-than is whatever remains after greater and equal, so for any pair exactly one
			// of the three holds.
			return !(v0 > v1 || v0.Equals(v1));
		}
        
        public static GameVersion operator +(GameVersion v0,int v1)
        {
            // Parts are unbounded and compared one by one: the sum goes to the last part, no carry.
            int r=v0.atomic;
            r+=v1;
            return Create(v0.main+"."+v0.sub+"."+v0.tiny+"."+r);
        }

	}
}
