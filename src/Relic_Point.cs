/*
 * Turns a list of owned relic rows into bonus values that are kept in public fields, grouped by
 * category. InitRelicValue is the only public entry point. It calls one private helper per effect.
 * Each helper filters the rows by its effect name, looks up rows by a target key such as "grade:3"
 * or "attr:fire", and stores the row's value multiplied by its enchant converted to int. The
 * helpers share the scratch fields relicdata and data but reassign them before each use, so the
 * order in which they run does not change any result. Results stay in the fields between calls,
 * and a category with no matching rows keeps whatever it held before.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public class Relic_Point
{
    /// <summary>
    /// Scratch slot for the latest single-row lookup. Every helper assigns it before reading it, so
    /// the value left here between calls carries no meaning.
    /// </summary>
    private RowRelic data;
    /// <summary>
    /// The bonus groups are mutable structs stored as fields, so the helpers write their members in
    /// place. Assigning one of them to a local variable takes a copy, and later writes here will
    /// not show in that copy.
    /// </summary>
    public Gacha_chance_up gacha_chance_up;
    public Train_time_down train_time_down;
    public Enchant_chance_up enchant_chance_up;
    public Mutant_chance_up mutant_chance_up;
    public Battle_gold_up battle_gold_up;
    public Battle_auto_gold_up battle_auto_gold_up;
    public Enchant_gold_down enchant_gold_down;
    public Evolution_gold_down evolution_gold_down;
    /// <summary>
    /// These four cost reductions have no per-grade split. Init_Ever_gold_down fills them from rows
    /// whose target is "0".
    /// </summary>
    public ObscuredFloat over_enchant_gold_down;
    public ObscuredFloat limit_break_gold_down;
    public ObscuredFloat awake_gold_down;
    public ObscuredFloat reborn_gold_down;
    public Atk_up atk_up;
    /// <summary>
    /// Written by Init_Ticket_charge_time_down. When several rows carry that effect, the last row
    /// in list order decides the value.
    /// </summary>
    public ObscuredFloat ticket_charge_time_down;

    /// <summary>
    /// Scratch list holding the rows for the effect being processed. Each helper replaces it with a
    /// fresh FindAll result before using it.
    /// </summary>
    List<RowRelic> relicdata = new List<RowRelic>();

    /// <summary>
    /// Nothing is computed here. The bonus fields only get values once InitRelicValue runs.
    /// </summary>
    public Relic_Point()
    {

    }

    /// <summary>
    /// Fills gacha_chance_up for grades 2 to 6. There is no grade 1 slot, and a combined "grade:56"
    /// row feeds grades 5 and 6 together.
    /// </summary>
    private void Init_Gacha_chance_up(List<RowRelic> myrelic)
    {
        relicdata = myrelic.FindAll(x=>x.effect == "gacha_chance_up");
        if (relicdata.Count > 0)
        {
            // Zeroing is needed because the "grade:56" step below uses +=. Without it, a grade
            // with no row of its own would add onto the value left from an earlier call.
            gacha_chance_up.grade2 = 0;
            gacha_chance_up.grade3 = 0;
            gacha_chance_up.grade4 = 0;
            gacha_chance_up.grade5 = 0;
            gacha_chance_up.grade6 = 0;

            // Find returns only the first row with this target. Any further rows with the same
            // effect and target are ignored.
            data = relicdata.Find(x => x.target == "grade:2");
            if (data != null)
                gacha_chance_up.grade2 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:3");
            if (data != null)
                gacha_chance_up.grade3 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:4");
            if (data != null)
                gacha_chance_up.grade4 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:5");
            if (data != null)
                gacha_chance_up.grade5 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:6");
            if (data != null)
                gacha_chance_up.grade6 = data.value * (int)data.enchant;
            // 5, 6 합
            data = relicdata.Find(x => x.target == "grade:56");
            // Example: a "grade:5" row with value 1 and enchant 2 gives 2. A "grade:56" row with
            // value 0.5 and enchant 4 then adds 2 to both grades, so grade5 ends at 4 and grade6
            // at 2 when no "grade:6" row exists.
            if (data != null)
                gacha_chance_up.grade5 += data.value * (int)data.enchant;
            if (data != null)
                gacha_chance_up.grade6 += data.value * (int)data.enchant;
        }
    }

    /// <summary>
    /// Fills train_time_down for grades 1 to 7. Only grades 2 to 6 have rows of their own, so
    /// grades 1 and 7 get nothing except the "grade:all" amount.
    /// </summary>
    private void Init_Train_time_down(List<RowRelic> myrelic)
    {
        relicdata = myrelic.FindAll(x => x.effect == "train_time_down");
        if (relicdata.Count > 0)
        {
            // Reset so that grades without a row of their own start from zero before the shared
            // "grade:all" amount is added.
            train_time_down.grade1 = 0;
            train_time_down.grade2 = 0;
            train_time_down.grade3 = 0;
            train_time_down.grade4 = 0;
            train_time_down.grade5 = 0;
            train_time_down.grade6 = 0;
            train_time_down.grade7 = 0;

            data = relicdata.Find(x => x.target == "grade:2");
            if (data != null)
                train_time_down.grade2 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:3");
            if (data != null)
                train_time_down.grade3 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:4");
            if (data != null)
                train_time_down.grade4 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:5");
            if (data != null)
                train_time_down.grade5 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:6");
            if (data != null)
                train_time_down.grade6 = data.value * (int)data.enchant;

            // The same "grade:all" amount goes into all seven slots. Example: value 2 with enchant
            // 3 adds 6 to each grade, so grade3 with its own row worth 4 ends at 10.
            data = relicdata.Find(x => x.target == "grade:all");
            // all은 모든 등급에 다 들어감
            if (data != null)
                train_time_down.grade1 += data.value * (int)data.enchant;
            if (data != null)
                train_time_down.grade2 += data.value * (int)data.enchant;
            if (data != null)
                train_time_down.grade3 += data.value * (int)data.enchant;
            if (data != null)
                train_time_down.grade4 += data.value * (int)data.enchant;
            if (data != null)
                train_time_down.grade5 += data.value * (int)data.enchant;
            if (data != null)
                train_time_down.grade6 += data.value * (int)data.enchant;
            if (data != null)
                train_time_down.grade7 += data.value * (int)data.enchant;
        }
    }

    /// <summary>
    /// Per-level rows here use the "enchant:N" target form, while the shared row is still looked up
    /// as "grade:all". The all field receives only that shared amount, never the per-level ones.
    /// </summary>
    private void Init_Enchant_chance_up(List<RowRelic> myrelic)
    {
        relicdata = myrelic.FindAll(x => x.effect == "enchant_chance_up");
        if (relicdata.Count > 0)
        {
            // Reset covers the all slot too. Otherwise the += below would pile onto the amount
            // left by a previous call.
            enchant_chance_up.grade1 = 0;
            enchant_chance_up.grade2 = 0;
            enchant_chance_up.grade3 = 0;
            enchant_chance_up.grade4 = 0;
            enchant_chance_up.grade5 = 0;
            enchant_chance_up.all = 0;

            data = relicdata.Find(x => x.target == "enchant:1");
            if (data != null)
                enchant_chance_up.grade1 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "enchant:2");
            if (data != null)
                enchant_chance_up.grade2 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "enchant:3");
            if (data != null)
                enchant_chance_up.grade3 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "enchant:4");
            if (data != null)
                enchant_chance_up.grade4 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "enchant:5");
            if (data != null)
                enchant_chance_up.grade5 = data.value * (int)data.enchant;

            // Example: "enchant:2" worth 3 and "grade:all" worth 1 give grade2 = 4, grade1 = 1
            // when it has no row of its own, and all = 1.
            data = relicdata.Find(x => x.target == "grade:all");
            // all은 모든 등급에 다 들어감
            if (data != null)
                enchant_chance_up.grade1 += data.value * (int)data.enchant;
            if (data != null)
                enchant_chance_up.grade2 += data.value * (int)data.enchant;
            if (data != null)
                enchant_chance_up.grade3 += data.value * (int)data.enchant;
            if (data != null)
                enchant_chance_up.grade4 += data.value * (int)data.enchant;
            if (data != null)
                enchant_chance_up.grade5 += data.value * (int)data.enchant;
            if (data != null)
                enchant_chance_up.all += data.value * (int)data.enchant;
        }
    }

    /// <summary>
    /// Mutant chance covers grades 2 to 6 only. The shared "grade:all" amount is added to each of
    /// those five slots after the per-grade values are set.
    /// </summary>
    private void Init_Mutant_chance_up(List<RowRelic> myrelic)
    {
        relicdata = myrelic.FindAll(x => x.effect == "mutant_chance_up");
        if (relicdata.Count > 0)
        {
            mutant_chance_up.grade2 = 0;
            mutant_chance_up.grade3 = 0;
            mutant_chance_up.grade4 = 0;
            mutant_chance_up.grade5 = 0;
            mutant_chance_up.grade6 = 0;

            data = relicdata.Find(x => x.target == "grade:2");
            if (data != null)
                mutant_chance_up.grade2 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:3");
            if (data != null)
                mutant_chance_up.grade3 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:4");
            if (data != null)
                mutant_chance_up.grade4 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:5");
            if (data != null)
                mutant_chance_up.grade5 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:6");
            if (data != null)
                mutant_chance_up.grade6 = data.value * (int)data.enchant;

            // Example: "grade:4" with value 1 and enchant 5 gives 5. A "grade:all" row worth 2
            // then raises grade4 to 7 and every other grade to 2 when those grades have no rows of
            // their own.
            data = relicdata.Find(x => x.target == "grade:all");
            // all은 모든 등급에 다 들어감
            if (data != null)
                mutant_chance_up.grade2 += data.value * (int)data.enchant;
            if (data != null)
                mutant_chance_up.grade3 += data.value * (int)data.enchant;
            if (data != null)
                mutant_chance_up.grade4 += data.value * (int)data.enchant;
            if (data != null)
                mutant_chance_up.grade5 += data.value * (int)data.enchant;
            if (data != null)
                mutant_chance_up.grade6 += data.value * (int)data.enchant;
        }
    }

    /// <summary>
    /// Battle gold rows use the "battle_grade:" target prefix instead of "grade:". All six grades
    /// can have their own row, and the shared "battle_grade:all" row adds to each of them.
    /// </summary>
    private void Init_Battle_gold_up(List<RowRelic> myrelic)
    {
        relicdata = myrelic.FindAll(x => x.effect == "battle_gold_up");
        if (relicdata.Count > 0)
        {
            battle_gold_up.grade1 = 0;
            battle_gold_up.grade2 = 0;
            battle_gold_up.grade3 = 0;
            battle_gold_up.grade4 = 0;
            battle_gold_up.grade5 = 0;
            battle_gold_up.grade6 = 0;

            data = relicdata.Find(x => x.target == "battle_grade:1");
            if (data != null)
                battle_gold_up.grade1 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "battle_grade:2");
            if (data != null)
                battle_gold_up.grade2 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "battle_grade:3");
            if (data != null)
                battle_gold_up.grade3 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "battle_grade:4");
            if (data != null)
                battle_gold_up.grade4 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "battle_grade:5");
            if (data != null)
                battle_gold_up.grade5 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "battle_grade:6");
            if (data != null)
                battle_gold_up.grade6 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "battle_grade:all");
            // all은 모든 등급에 다 들어감
            if (data != null)
                battle_gold_up.grade1 += data.value * (int)data.enchant;
            if (data != null)
                battle_gold_up.grade2 += data.value * (int)data.enchant;
            if (data != null)
                battle_gold_up.grade3 += data.value * (int)data.enchant;
            if (data != null)
                battle_gold_up.grade4 += data.value * (int)data.enchant;
            if (data != null)
                battle_gold_up.grade5 += data.value * (int)data.enchant;
            if (data != null)
                battle_gold_up.grade6 += data.value * (int)data.enchant;
        }
    }

    /// <summary>
    /// Only grades 5 and 6 are read, and nothing is zeroed first. If one of these rows is missing,
    /// that slot keeps the value it held before this call.
    /// </summary>
    private void Init_Battle_auto_gold_up(List<RowRelic> myrelic)
    {
        relicdata = myrelic.FindAll(x => x.effect == "battle_auto_gold_up");
        if (relicdata.Count > 0)
        {
            data = relicdata.Find(x => x.target == "battle_grade:5");
            if (data != null)
                battle_auto_gold_up.grade5 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "battle_grade:6");
            if (data != null)
                battle_auto_gold_up.grade6 = data.value * (int)data.enchant;
        }
    }

    /// <summary>
    /// Enchant cost reductions have their own rows only for grades 3 to 7. Grades 1 and 2 are
    /// filled from "grade:all" alone, and the reset above makes that sum start from zero.
    /// </summary>
    private void Init_Enchant_gold_down(List<RowRelic> myrelic)
    {
        relicdata = myrelic.FindAll(x => x.effect == "enchant_gold_down");
        if (relicdata.Count > 0)
        {
            enchant_gold_down.grade1 = 0;
            enchant_gold_down.grade2 = 0;
            enchant_gold_down.grade3 = 0;
            enchant_gold_down.grade4 = 0;
            enchant_gold_down.grade5 = 0;
            enchant_gold_down.grade6 = 0;
            enchant_gold_down.grade7 = 0;

            data = relicdata.Find(x => x.target == "grade:3");
            if (data != null)
                enchant_gold_down.grade3 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:4");
            if (data != null)
                enchant_gold_down.grade4 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:5");
            if (data != null)
                enchant_gold_down.grade5 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:6");
            if (data != null)
                enchant_gold_down.grade6 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:7");
            if (data != null)
                enchant_gold_down.grade7 = data.value * (int)data.enchant;

            // Example: "grade:5" worth 2 plus "grade:all" worth 1 gives grade5 = 3, while grade1
            // and grade2 each end at 1.
            data = relicdata.Find(x => x.target == "grade:all");
            // all은 모든 등급에 다 들어감
            if (data != null)
                enchant_gold_down.grade1 += data.value * (int)data.enchant;
            if (data != null)
                enchant_gold_down.grade2 += data.value * (int)data.enchant;
            if (data != null)
                enchant_gold_down.grade3 += data.value * (int)data.enchant;
            if (data != null)
                enchant_gold_down.grade4 += data.value * (int)data.enchant;
            if (data != null)
                enchant_gold_down.grade5 += data.value * (int)data.enchant;
            if (data != null)
                enchant_gold_down.grade6 += data.value * (int)data.enchant;
            if (data != null)
                enchant_gold_down.grade7 += data.value * (int)data.enchant;
        }
    }

    /// <summary>
    /// Evolution cost reductions read their own rows for all six grades, then add the shared
    /// "grade:all" amount on top of each one.
    /// </summary>
    private void Init_Evolution_gold_down(List<RowRelic> myrelic)
    {
        relicdata = myrelic.FindAll(x => x.effect == "evolution_gold_down");
        if (relicdata.Count > 0)
        {
            evolution_gold_down.grade1 = 0;
            evolution_gold_down.grade2 = 0;
            evolution_gold_down.grade3 = 0;
            evolution_gold_down.grade4 = 0;
            evolution_gold_down.grade5 = 0;
            evolution_gold_down.grade6 = 0;

            data = relicdata.Find(x => x.target == "grade:1");
            if (data != null)
                evolution_gold_down.grade1 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:2");
            if (data != null)
                evolution_gold_down.grade2 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:3");
            if (data != null)
                evolution_gold_down.grade3 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:4");
            if (data != null)
                evolution_gold_down.grade4 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:5");
            if (data != null)
                evolution_gold_down.grade5 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:6");
            if (data != null)
                evolution_gold_down.grade6 = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "grade:all");
            // all은 모든 등급에 다 들어감
            if (data != null)
                evolution_gold_down.grade1 += data.value * (int)data.enchant;
            if (data != null)
                evolution_gold_down.grade2 += data.value * (int)data.enchant;
            if (data != null)
                evolution_gold_down.grade3 += data.value * (int)data.enchant;
            if (data != null)
                evolution_gold_down.grade4 += data.value * (int)data.enchant;
            if (data != null)
                evolution_gold_down.grade5 += data.value * (int)data.enchant;
            if (data != null)
                evolution_gold_down.grade6 += data.value * (int)data.enchant;
        }
    }

    /// <summary>
    /// Handles four separate single-value cost reductions in one pass. Each block refilters myrelic
    /// for its own effect and looks only at rows whose target is the string "0".
    /// </summary>
    private void Init_Ever_gold_down(List<RowRelic> myrelic)
    {
        relicdata = myrelic.FindAll(x => x.effect == "over_enchant_gold_down");
        if (relicdata.Count > 0)
        {
            // Only the first matching row counts. If no such row exists, over_enchant_gold_down
            // keeps its earlier value because it is not reset.
            data = relicdata.Find(x => x.target == "0");
            if (data != null)
                over_enchant_gold_down = data.value * (int)data.enchant;
        }
        relicdata = myrelic.FindAll(x => x.effect == "limit_break_gold_down");
        if (relicdata.Count > 0)
        {
            // Unlike its three neighbours, limit break sums every matching row rather than taking
            // the first one.
            List<RowRelic> relics = relicdata.FindAll(x => x.target == "0");
            if (relics != null)
            {
                // The reset before summing keeps repeated calls from piling up. Example: rows
                // worth 1×2 and 0.5×4 give 2 + 2 = 4.
                limit_break_gold_down = 0;
                for (int i = 0; i < relics.Count; ++i)
                {
                    limit_break_gold_down += relics[i].value * (int)relics[i].enchant;
                }
            }
        }
        relicdata = myrelic.FindAll(x => x.effect == "awake_gold_down");
        if (relicdata.Count > 0)
        {
            // Awake and reborn reductions follow the same first-match rule as
            // over_enchant_gold_down and are not reset when their row is missing.
            data = relicdata.Find(x => x.target == "0");
            if (data != null)
                awake_gold_down = data.value * (int)data.enchant;
        }
        relicdata = myrelic.FindAll(x => x.effect == "reborn_gold_down");
        if (relicdata.Count > 0)
        {
            data = relicdata.Find(x => x.target == "0");
            if (data != null)
                reborn_gold_down = data.value * (int)data.enchant;
        }
    }

    /// <summary>
    /// Attack bonuses are zeroed first, like the other groups. The plain "attr:X" row sets the base
    /// with =, then the "attr:Xup" row adds to it, so this order must hold.
    /// </summary>
    private void Init_Atk_up(List<RowRelic> myrelic)
    {
        // Replacing the struct with a new instance clears all four attributes at once. That is
        // what makes the later += steps start from the base values set just below.
        relicdata = myrelic.FindAll(x => x.effect == "atk_up");
        if (relicdata.Count > 0)
        {
            atk_up = new Atk_up();

            data = relicdata.Find(x => x.target == "attr:fire");
            if (data != null)
                atk_up.fire = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "attr:water");
            if (data != null)
                atk_up.water = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "attr:wind");
            if (data != null)
                atk_up.wind = data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "attr:earth");
            if (data != null)
                atk_up.earth = data.value * (int)data.enchant;

            // Example: "attr:fire" worth 3 followed by "attr:fireup" worth 1×2 leaves fire at 5.
            // An "up" row alone, with no base row, adds onto zero.
            data = relicdata.Find(x => x.target == "attr:fireup");
            if (data != null)
                atk_up.fire += data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "attr:waterup");
            if (data != null)
                atk_up.water += data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "attr:windup");
            if (data != null)
                atk_up.wind += data.value * (int)data.enchant;

            data = relicdata.Find(x => x.target == "attr:earthup");
            if (data != null)
                atk_up.earth += data.value * (int)data.enchant;
        }
    }

    private void Init_Ticket_charge_time_down(List<RowRelic> myrelic)
    {
        relicdata = myrelic.FindAll(x => x.effect == "ticket_charge_time_down");
        // Each pass overwrites the field instead of adding to it, so only the last matching row
        // survives. With no rows the loop never runs and the old value remains.
        for (int i = 0; i < relicdata.Count; i++)
        {
            ticket_charge_time_down = relicdata[i].value * (int)relicdata[i].enchant;
        }
    }

    /// <summary>
    /// Recomputes every relic bonus from the given owned-relic list, and can be called again
    /// whenever that list changes. Categories that have no matching rows in myrelic are left
    /// untouched, not cleared.
    /// </summary>
    public void InitRelicValue(List<RowRelic> myrelic)
    {
        // 탈것 포획
        Init_Gacha_chance_up(myrelic);
        // 탈것 육성 회복 속도
        Init_Train_time_down(myrelic);
        // 탈것 강화 확률
        Init_Enchant_chance_up(myrelic);
        // 탈것 진화 확률
        Init_Mutant_chance_up(myrelic);
        // 전투 골드 획득
        Init_Battle_auto_gold_up(myrelic);
        // The two battle gold helpers read different effect names and write different structs, so
        // swapping their order changes nothing.
        Init_Battle_gold_up(myrelic);
        // 강화 비용 감소
        Init_Enchant_gold_down(myrelic);
        // 진화 비용 감소
        Init_Evolution_gold_down(myrelic);
        // 초월 누적강화, 한계돌파, 각성, 환생 비용 감소
        Init_Ever_gold_down(myrelic);
        // 추가 공격력
        Init_Atk_up(myrelic);
        // 주문서 충전시간 감소
        Init_Ticket_charge_time_down(myrelic);
    }
    
    /// <summary>
    /// Extra attack per element. Each value is a base row plus an optional "up" row.
    /// </summary>
    public struct Atk_up
    {
        public ObscuredFloat fire;
        public ObscuredFloat water;
        public ObscuredFloat wind;
        public ObscuredFloat earth;
    }
    /// <summary>
    /// Automatic battle gold bonus, which exists only for battle grades 5 and 6.
    /// </summary>
    public struct Battle_auto_gold_up
    {
        public ObscuredFloat grade5;
        public ObscuredFloat grade6;
    }
    /// <summary>
    /// Battle gold bonus per battle grade, including the shared "battle_grade:all" amount.
    /// </summary>
    public struct Battle_gold_up
    {
        public ObscuredFloat grade1;
        public ObscuredFloat grade2;
        public ObscuredFloat grade3;
        public ObscuredFloat grade4;
        public ObscuredFloat grade5;
        public ObscuredFloat grade6;
    }
    /// <summary>
    /// Enchant success bonus per enchant level 1 to 5. The all slot holds only the shared
    /// "grade:all" amount.
    /// </summary>
    public struct Enchant_chance_up
    {
        public ObscuredFloat grade1;
        public ObscuredFloat grade2;
        public ObscuredFloat grade3;
        public ObscuredFloat grade4;
        public ObscuredFloat grade5;
        public ObscuredFloat all;
    }
    /// <summary>
    /// Enchant cost reduction for grades 1 to 7, where grades 1 and 2 come only from the shared
    /// row.
    /// </summary>
    public struct Enchant_gold_down
    {
        public ObscuredFloat grade1;
        public ObscuredFloat grade2;
        public ObscuredFloat grade3;
        public ObscuredFloat grade4;
        public ObscuredFloat grade5;
        public ObscuredFloat grade6;
        public ObscuredFloat grade7;
    }
    /// <summary>
    /// Evolution cost reduction for grades 1 to 6.
    /// </summary>
    public struct Evolution_gold_down
    {
        public ObscuredFloat grade1;
        public ObscuredFloat grade2;
        public ObscuredFloat grade3;
        public ObscuredFloat grade4;
        public ObscuredFloat grade5;
        public ObscuredFloat grade6;
    }
    /// <summary>
    /// Capture chance bonus for grades 2 to 6. Grades 5 and 6 also receive the combined "grade:56"
    /// amount.
    /// </summary>
    public struct Gacha_chance_up
    {
        public ObscuredFloat grade2;
        public ObscuredFloat grade3;
        public ObscuredFloat grade4;
        public ObscuredFloat grade5;
        public ObscuredFloat grade6;
    }
    /// <summary>
    /// Mutation chance bonus for grades 2 to 6.
    /// </summary>
    public struct Mutant_chance_up
    {
        public ObscuredFloat grade2;
        public ObscuredFloat grade3;
        public ObscuredFloat grade4;
        public ObscuredFloat grade5;
        public ObscuredFloat grade6;
    }
    /// <summary>
    /// Training recovery time reduction for grades 1 to 7, where grades 1 and 7 come only from the
    /// shared row.
    /// </summary>
    public struct Train_time_down
    {
        public ObscuredFloat grade1;
        public ObscuredFloat grade2;
        public ObscuredFloat grade3;
        public ObscuredFloat grade4;
        public ObscuredFloat grade5;
        public ObscuredFloat grade6;
        public ObscuredFloat grade7;
    }
}
