/*
 * Generates rival data whose school is picked by ChooseOne from fire, storm, ice and earth;
 * GenerateSampleValue runs Generate and returns its string form, or null if Generate returned
 * null.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;

namespace Archmage
{
    public class FactRival<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            RivalData group = new RivalData();
            List<School> schools = new List<School>() { School.Fire, School.Storm, School.Ice, School.Earth };
            group.school = schools.ChooseOne();
            return group;
        }
        public string GenerateSampleValue(Random random, IFactable source)
        {
            return this.Generate(random, source)?.ToString();
        }
    }
}
