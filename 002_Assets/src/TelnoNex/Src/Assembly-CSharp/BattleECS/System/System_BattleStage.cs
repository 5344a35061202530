/*
 * Runs one battle from setup to result: it reads the time limit and wave configuration, preloads
 * assets, walks each wave through its phases (begin, wave start, boss warning, boss entry, story,
 * fighting), checks every frame for a win or loss, then moves to the next wave or plays the final
 * win or lose sequence and reports the outcome by battle type. Phases are chained through a single
 * pending delayed callback that Update counts down, so each step schedules the next.
 * ECS.PublicStatus.status and ECS.Winner.status hold the shared phase and outcome state read by
 * Update and CheckWinner. InitWithData must run before Update, because Update reads ECS.Stage.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;

public class System_BattleStage : BattleECSSystem
{
    /// <summary>
    /// Creates a fresh Com_BattleStage and fills it from the JSON "time_limit" and the wave-0
    /// configuration. The main and current configs start as the same object, and the wave counter
    /// starts at 0. waveMax is the total wave count, so valid waves run from 0 to waveMax - 1.
    /// </summary>
    public override void InitWithData(JsonData data)
    {
        ECS.Stage = new Com_BattleStage();
        ECS.Stage.battleTimeDown = data["time_limit"].ToInt();
        ECS.Stage.mainBattleConfig = ECS.Stage.currentBattleConfig = BattleConfig.GetBattleConfig(BattleECS.ECS.BattleId, 0);
        ECS.Stage.wave = 0;
        ECS.Stage.waveMax = BattleConfig.GetWaveCount(BattleECS.ECS.BattleId);
    }

    /// <summary>
    /// Seconds left before _callback fires. Update decrements it only while a callback is pending.
    /// </summary>
    private float _detalTime;
    private Callback _callback;

    /// <summary>
    /// Holds only one pending callback. Calling this again before the timer expires replaces the
    /// earlier callback, so the earlier one never runs.
    /// </summary>
    private void DelayCall(float time, Callback cb)
    {
        _detalTime = time;
        _callback = cb;
    }

    public override void Clear()
    {

    }

    /// <summary>
    /// Links each of the two trump entities to its UI TrumpUnit in both directions, skipping an
    /// empty slot. This assumes that both trumps and ECS.UI.Trumps have at least two entries.
    /// </summary>
    public void Start()
    {
        var entity = ECS.EntityManager.trumps[0];
        if (entity != null)
        {
            entity.Spine = new Com_SpineData();
            entity.Spine.TrumpUnit = ECS.UI.Trumps[0].GetComponent<TrumpUnit>();
            entity.Spine.TrumpUnit.Entity = entity;
        }
        entity = ECS.EntityManager.trumps[1];
        if (entity != null)
        {
            entity.Spine = new Com_SpineData();
            entity.Spine.TrumpUnit = ECS.UI.Trumps[1].GetComponent<TrumpUnit>();
            entity.Spine.TrumpUnit.Entity = entity;
        }
        GameOption.BattleStart();
    }

    public void Preload()
    {
        ECS.View.Preload(true);
        foreach (KeyValuePair<int, BattleEntity> data in ECS.EntityManager.users)
        {
            ECS.Preload.Preload(data.Value);
        }
        // Each damage-number prefab is loaded under PreloadTrans and, once loaded, parked at the
        // fixed local position (-3000, -1000).
        Loader.LoadPrefab("Prefabs/Battle/Unit/DamageNormalAnim", ECS.PreloadTrans, (ret) => {
            (ret as GameObject).transform.localPosition = new Vector3(-3000, -1000f);
        });
        Loader.LoadPrefab("Prefabs/Battle/Unit/DamageHealthAnim", ECS.PreloadTrans, (ret) => {
            (ret as GameObject).transform.localPosition = new Vector3(-3000, -1000f);
        });
        Loader.LoadPrefab("Prefabs/Battle/Unit/DamageSumAnim", ECS.PreloadTrans, (ret) => {
            (ret as GameObject).transform.localPosition = new Vector3(-3000, -1000f);
        });
        ECS.Preload.Preload(ECS.EntityManager.trumps[0]);
        ECS.Preload.Preload(ECS.EntityManager.trumps[1]);
    }

    /// <summary>
    /// The pending delayed callback takes priority. On the frame it fires, Update returns without
    /// checking the battle state. Otherwise the branches run in order: a timeout check, the entry
    /// wait, the countdown while fighting, and a pending result while Free.
    /// </summary>
    public override void Update()
    {
        if (null != _callback)
        {
            _detalTime -= Time.deltaTime;
            if (_detalTime <= 0)
            {
                // The field is cleared before the call so that a callback which schedules another
                // DelayCall keeps its new callback instead of having it wiped afterward.
                var call = _callback;
                _callback = null;
                call();
                return;
            }
        }
        // Once time has run out, CheckWinner runs every frame whatever the phase, and it marks a
        // pending loss while the winner state is still Battling.
        if (ECS.Stage.battleTimeDown <= 0)
        {
            CheckWinner();
        }
        else
        if (ECS.PublicStatus.unitEntryed && ECS.PublicStatus.status == Com_PublicStatus.Type.WaitEntry)
        {
            PlayStory();
        }
        else
        if (ECS.PublicStatus.status == Com_PublicStatus.Type.Wait)
        {
            // 倒数中,即当前波战斗时间
            ECS.Stage.battleTimeDown -= Time.deltaTime;
            // Checking right after the decrement lets the frame on which the timer crosses zero
            // start the lose wait straight away.
            CheckWinner();
        }
        else
        if (ECS.PublicStatus.status == Com_PublicStatus.Type.Free)
        {
            // In Free, the winner check continues only to count down a win or loss that is already
            // pending.
            if (ECS.Winner.status == Com_Winner.Status.WaitLose || ECS.Winner.status == Com_Winner.Status.WaitWin)
            {
                CheckWinner();
            }
        }
    }


    //创建我方角色
    private void CreateUserUnit()
    {
        Utils.Log("创建我方角色");
        foreach (KeyValuePair<int, BattleEntity> data in ECS.EntityManager.users)
        {
            // Each user entity gets its battle unit built with the idle2 animation.
            ECS.Role.CreateUnit(data.Value, BattleSpineAnimName.idle2, true);
        }
    }

    //创建敌方角色
    private void CreateEnemy()
    {
        // Finds the living user and the enemy with the smallest attackRange; on a tie the first
        // one seen is kept. Dead users still have their positions reset but are left out of this
        // search. Every enemy from GetEnemys is included, bosses among them.
        BattleEntity nearRole = null;
        BattleEntity nearEnemy = null;
        Utils.Log("重设我方角色坐标");
        foreach (KeyValuePair<int, BattleEntity> data in ECS.EntityManager.users)
        {
            ECS.Position.Reset(data.Value);
            if (data.Value.Status.action == Com_Status.Action.Death)
            {
                continue;
            }
            data.Value.Spine.Unit.FaceToRight();
            data.Value.Spine.Unit.ShowIdle();
            if (null == nearRole)
            {
                nearRole = data.Value;
            }
            else if (nearRole.Unit.attackRange > data.Value.Unit.attackRange)
            {
                nearRole = data.Value;
            }
        }
        Utils.Log("创建敌方角色");
        bool haveBoss = false;
        foreach (KeyValuePair<int, BattleEntity> data in ECS.EntityManager.GetEnemys())
        {
            ECS.Enemy.CreateUnit(data.Value, BattleSpineAnimName.idle2, true);
            // An enemy with Info.entry is a boss that enters later. It stays hidden, together with
            // its optional child entry effect, until BossEntry moves it in, and it is not put into
            // idle here.
            if (data.Value.Info.entry)
            {
                var info = ConfigModel<EnemyInfoConfig>.Get(data.Value.Info.id);
                if (!string.IsNullOrEmpty(info.boss_entry_effect))
                {                                                                                       
                    data.Value.Spine.Unit.EntryEffect = Loader.GetViewPrefab("Effects/"+info.boss_entry_effect, data.Value.Spine.Unit.transform);
                    data.Value.Spine.Unit.EntryEffect.SetActiveEx(false);
                }
                data.Value.Spine.Unit.SetActiveEx(false);  // 先隐藏boss
                haveBoss = true;

            }
            else
            {
                data.Value.Spine.Unit.ShowIdle();
            }
            ECS.Position.Reset(data.Value);
            data.Value.Spine.Unit.FaceToLeft();
            if (null == nearEnemy)
            {
                nearEnemy = data.Value;
            }
            else if (nearEnemy.Unit.attackRange > data.Value.Unit.attackRange)
            {
                nearEnemy = data.Value;
            }
        }

        // 重设双方角色位置，能击中最近单位
        ResetMoveTarget(nearRole, nearEnemy, haveBoss);
        // Cleared so that Update and PlayStory wait for OnUnitEntryFinished before the story can
        // start.
        ECS.PublicStatus.unitEntryed = false;
    }

    /// <summary>
    /// Writes entry positions on both sides so that fighting starts at the right ranges. It
    /// requires both nearRole and nearEnemy to be non-null; with no living user or no enemy, the
    /// first access to .Unit throws.
    /// </summary>
    private void ResetMoveTarget(BattleEntity nearRole, BattleEntity nearEnemy, bool haveBoss)
    {
        BattleEntity nearerUnit;
        // nearerUnit is the side's closest fighter with the shorter reach. On a tie the enemy is
        // chosen.
        if (nearRole.Unit.attackRange < nearEnemy.Unit.attackRange)
        {
            nearerUnit = nearRole;
        }
        else
        {
            nearerUnit = nearEnemy;
        }
        // bossPos stays at zero when no enemy has Info.entry.
        Vector3 bossPos = Vector3.zero;
        // 获取boss的位置
        foreach (var enemy in ECS.EntityManager.GetEnemys())
        {
            if (enemy.Value.Info.entry)
            {
                // Boss x is BossPosition[0] minus boss_bound_x, and y is BossPosition[1]. Only the
                // y is written into the boss's own entryPos; bossPos.x is used to place the users.
                bossPos.x = ConfigModel<EnemyInfoConfig>.Get(enemy.Value.Info.id).BossPosition[0] - ConfigModel<EnemyInfoConfig>.Get(enemy.Value.Info.id).boss_bound_x;
                enemy.Value.Position.entryPos.y = bossPos.y = ConfigModel<EnemyInfoConfig>.Get(enemy.Value.Info.id).BossPosition[1];
            }
            else
            {
                // Example: nearerUnit range 200, this enemy's range 300, nearEnemy's range 150, so
                // x = 100 + 150 = 250. The shortest-range enemy stands at half of nearerUnit's
                // range, and each longer-range enemy stands further right by its extra range.
                enemy.Value.Position.entryPos.x = nearerUnit.Unit.attackRange / 2 + (enemy.Value.Unit.attackRange - nearEnemy.Unit.attackRange);
            }
            // Enemy entry x is capped at 700.
            if (enemy.Value.Position.entryPos.x > 700)
            {
                enemy.Value.Position.entryPos.x = 700;
            }
        }
        foreach (var user in ECS.EntityManager.users)
        {
            if (haveBoss)
            {
                // With a boss, each user stands its own range to the left of the boss point.
                // Example: bossPos.x 400 and range 250 give 150.
                user.Value.Position.entryPos.x = bossPos.x - user.Value.Unit.attackRange;
            }
            else
            {
                // Mirrors the enemy formula on the left side. Example: nearerUnit range 200, this
                // user's range 180, nearRole's range 150, so x = -100 - 30 = -130.
                user.Value.Position.entryPos.x = -nearerUnit.Unit.attackRange / 2 - (user.Value.Unit.attackRange - nearRole.Unit.attackRange);
            }
            // User entry x is limited to no less than -700.
            if (user.Value.Position.entryPos.x < -700)
            {
                user.Value.Position.entryPos.x = -700;
            }
        }
    }

    /// <summary>
    /// Starts the entry movement for every living unit that is not a waiting boss. Only the first
    /// such unit in activeEntitys order gets nearest = true.
    /// </summary>
    private void UnitEntry()
    {
        var nearest = true;
        foreach(var entity in ECS.EntityManager.activeEntitys)
        {
            if (!entity.Info.entry && entity.Status.action != Com_Status.Action.Death)
            {
                ECS.Position.Entry(entity, nearest);
                nearest = false;
            }
            
        }
    }

    /// <summary>
    /// Moves in only the first enemy with Info.entry, then waits that enemy's Info.boss_entry
    /// seconds before calling PlayStory.
    /// </summary>
    private void BossEntry()
    {
        foreach (var enemy in ECS.EntityManager.GetEnemys())
        {
            if (enemy.Value.Info.entry)
            {
                ECS.Position.Entry(enemy.Value,false);

                DelayCall(enemy.Value.Info.boss_entry, PlayStory);

                return;
            }
        }
    }

    /// <summary>
    /// Always sets WaitEntry first. If the units have not finished entering, Update calls this
    /// method again once unitEntryed becomes true, and that second call moves on to Story.
    /// </summary>
    private void PlayStory()
    {
        ECS.PublicStatus.status = Com_PublicStatus.Type.WaitEntry;
        if (ECS.PublicStatus.unitEntryed == true)
        {
            ECS.PublicStatus.status = Com_PublicStatus.Type.Story;
            OnStoryTrigger();
        }
    }

    /// <summary>
    /// Sets the flag that Update and PlayStory poll to leave the WaitEntry phase.
    /// </summary>
    public void OnUnitEntryFinished()
    {
        ECS.PublicStatus.unitEntryed = true;
    }

    /// <summary>
    /// Starts a battle at wave 0. It loads the wave config, rebuilds the entities, creates both
    /// sides, binds the trump UI, starts the BGM and unit entry, and 2 seconds later runs
    /// BattleWaveBegin. Because wave is 0 there, BattleWaveBegin does not build the units a second
    /// time.
    /// </summary>
    public void BattleBegin()
    {
        ECS.PublicStatus.status = Com_PublicStatus.Type.BattleStart;
        // Static flag, reset here so that its value does not carry over from an earlier battle.
        Com_Skill.IsDeathed = false;

        ECS.Stage.wave = 0;
        ECS.Stage.currentBattleConfig = BattleConfig.GetBattleConfig(BattleECS.ECS.BattleId, ECS.Stage.wave);
        ECS.EntityManager.UpdateEntitys();
        CreateUserUnit();
        CreateEnemy();
        for (int i = 0; i < 2; i++)
        {
            BattleEntity trump = ECS.EntityManager.trumps[i];
            if (null != trump)
            {
                ECS.UISystem.SetUnitUI(trump, ECS.UI.Trumps[i]);
            }
        }
        AudioPlayer.PlayBGM(ECS.Stage.currentBattleConfig.bgm);
        UnitEntry();
        ECS.View.EffectView.ShowBegin();
        // The UI shows waves 1-based: wave 0 of 3 is shown as 1 of 3.
        ECS.View.UIView.SetGroupIndex(ECS.Stage.wave + 1, ECS.Stage.waveMax);
        DelayCall(2, BattleWaveBegin);
    }

    /// <summary>
    /// For waves after the first, only the enemies are rebuilt from the new config. Users carry
    /// over with their state, and are only repositioned in CreateEnemy. The chain continues 2
    /// seconds later with BattleBossWarning.
    /// </summary>
    private void BattleWaveBegin()
    {
        ECS.PublicStatus.status = Com_PublicStatus.Type.WaveStart;
        // 不是第一波，则要重新构建单位，用来继承某些玩家操作
        if (ECS.Stage.wave > 0)
        {
            ECS.Stage.currentBattleConfig = BattleConfig.GetBattleConfig(BattleECS.ECS.BattleId, ECS.Stage.wave);
            ECS.EntityManager.UpdateEntitys();
            CreateEnemy();
            UnitEntry();
        }
        AudioPlayer.PlayBGM(ECS.Stage.currentBattleConfig.bgm);
        ECS.View.UIView.SetGroupIndex(ECS.Stage.wave + 1, ECS.Stage.waveMax);
        ECS.View.EffectView.SetTurn(ECS.Stage.wave);
        DelayCall(2, BattleBossWarning);
    }

    /// <summary>
    /// With no warning configured, the story step starts at once. Otherwise the boss mask plays and
    /// boss or multyboss enemies are bound in order to the ECS.UI.Enemys slots, which must be at
    /// least as many as those bosses. 2 seconds later comes BossEntry if an entering boss exists,
    /// or PlayStory if not.
    /// </summary>
    private void BattleBossWarning()
    {
        ECS.PublicStatus.status = Com_PublicStatus.Type.BossWarning;
        if (ECS.Stage.currentBattleConfig.warning > 0)
        {
            ECS.View.EffectView.PlayBossMask();
            int index = 0;
            bool haveBoss = false;
            foreach (var entity in ECS.EntityManager.GetEnemys())
            {
                if (entity.Value.Type.type == Com_TypeData.Com_EntityType.boss || entity.Value.Type.type == Com_TypeData.Com_EntityType.multyboss)
                {
                    ECS.UISystem.SetUnitUI(entity.Value, ECS.UI.Enemys[index]);
                    index++;
                }
                if (entity.Value.Info.entry)
                {
                    haveBoss = true;
                }
            }

            if (haveBoss)
            {
                DelayCall(2, BossEntry);
            }
            else
            {
                DelayCall(2, PlayStory);
            }
            return;
        }
        PlayStory();
    }


    /// <summary>
    /// Pauses the battle and opens the first type-1 talk found for the current wave_id. In that
    /// case the pause lasts until OnEventTriggerFinished is called. With no matching talk it
    /// resumes at once.
    /// </summary>
    private void OnStoryTrigger()
    {
        ECS.Paused = true;
        foreach (var dat in ConfigModel<BattleTalkConfig>.Datas)
        {
            if (dat.Value.wave_id == ECS.Stage.currentBattleConfig.wave_id && dat.Value.type == 1)
            {
                BubbleAVGView.BattleOpen(dat.Value);
                return;
            }
        }
        OnEventTriggerFinished();
    }

    /// <summary>
    /// Unpauses and puts every living active entity into Wait so that fighting can begin, then
    /// continues to OnBattle.
    /// </summary>
    public void OnEventTriggerFinished()
    {
        ECS.Paused = false;
        foreach (var entity in ECS.EntityManager.activeEntitys)
        {
            if (entity.Status.action != Com_Status.Action.Death)
            {
                entity.Status.action = Com_Status.Action.Wait;
            }
        }
        OnBattle();
    }

    private void OnBattle()
    {
        // Input is enabled and the fight timer starts 0.5 seconds after the story ends.
        DelayCall(0.5f, BattleStartVoice);
    }

    /// <summary>
    /// Setting Wait starts the countdown in Update. The entry voice plays only once per stage,
    /// because startVoice lives on Com_BattleStage, which only InitWithData recreates.
    /// </summary>
    private void BattleStartVoice()
    {
        ECS.UI.SetBtnEnabled(true);
        ECS.PublicStatus.status = Com_PublicStatus.Type.Wait;
        if (!ECS.Stage.startVoice)
        {
            ECS.Stage.startVoice = true;
            var entity = ECS.EntityManager.RandomUser();
            var role = ConfigModel<RoleConfig>.Get(entity.Info.id);
            role.PlayBattleEnterVoice(entity.Info.star);
        }
    }


    /// <summary>
    /// While Battling, it decides a pending result and sets a 1-second waitTime. While a result is
    /// pending, it waits for animations to end and counts that time down before calling the
    /// wave-end, win or lose step.
    /// </summary>
    private void CheckWinner()
    {
        if (ECS.Winner.status == Com_Winner.Status.Battling)
        {
            // 1、战斗时间耗尽
            if (ECS.Stage.battleTimeDown <= 0)
            {
                ECS.Winner.status = Com_Winner.Status.WaitLose;
                ECS.Winner.waitTime = 1f;
                return;
            }
            // 2、所有敌人死亡
            bool win = true;
            foreach (var entityKV in ECS.EntityManager.GetEnemys())
            {
                // 如果敌人存在
                if (entityKV.Value.Status.action != Com_Status.Action.Death)
                {
                    win = false;
                    break;
                }
            }
            if (win)
            {
                // Every enemy is dead, but any unit whose animation is neither idle1 nor death2
                // makes the method return now and try again on a later frame.
                foreach (var entityKV in ECS.EntityManager.GetEnemys())
                {
                    // 此时敌人可能在播放死亡动画
                    if (entityKV.Value.Spine.Unit.CurAnimName != BattleSpineAnimName.idle1 &&
                       entityKV.Value.Spine.Unit.CurAnimName != BattleSpineAnimName.death2)
                    {
                        return;
                    }
                }
                ECS.Winner.status = Com_Winner.Status.WaitWin;
                ECS.Winner.waitTime = 1f;
                ECS.UI.SetBtnEnabled(false);
            }
            else
            {
                // 3、所有玩家死亡
                win = true;
                foreach (var entityKV in ECS.EntityManager.users)
                {
                    // 如果单位存在
                    if (entityKV.Value.Status.action != Com_Status.Action.Death)
                    {
                        win = false;
                        break;
                    }
                }

                if (win)
                {
                    foreach (var entityKV in ECS.EntityManager.users)
                    {
                        // 此时玩家可能在播放死亡动画
                        if (entityKV.Value.Spine.Unit.CurAnimName != BattleSpineAnimName.idle1 &&
                           entityKV.Value.Spine.Unit.CurAnimName != BattleSpineAnimName.death2)
                        {
                            return;
                        }
                    }
                    ECS.Winner.status = Com_Winner.Status.WaitLose;
                    ECS.Winner.waitTime = 1f;
                    ECS.UI.SetBtnEnabled(false);
                }
            }
        }
        else
        {
            // The 1-second wait runs only on frames where IsUnitAnimEnd holds; at 60 fps that is
            // about 60 such frames. Setting Free here keeps IsUnitAnimEnd passing on later frames.
            if (ECS.Winner.status == Com_Winner.Status.WaitWin)
            {
                // 等所有动画完成
                if (IsUnitAnimEnd())
                {
                    ECS.PublicStatus.status = Com_PublicStatus.Type.Free;
                    ECS.Winner.waitTime -= Time.deltaTime;
                    if (ECS.Winner.waitTime < 0)
                    {
                        ECS.Winner.status = Com_Winner.Status.Win;
                        // wave is 0-based, so with waveMax 3 the battle is won after wave 2;
                        // earlier waves go to WaveEnd.
                        if (ECS.Stage.wave == ECS.Stage.waveMax - 1)
                        {
                            BattleWin();
                        }
                        else
                        {
                            // 进入下一波
                            WaveEnd();
                        }
                    }
                }
            }
            else if (ECS.Winner.status == Com_Winner.Status.WaitLose)
            {
                // 等所有动画完成
                if (IsUnitAnimEnd())
                {
                    // 如果是多Boss战并且还有Boss的剩余血量，则等待
                    bool haveMultyboss = ECS.Stage.wave == ECS.Stage.waveMax - 1;
                    // On the last wave haveAliveBosses starts true and becomes false if any enemy
                    // is alive. So on the last wave with every enemy dead, the status switches to
                    // WaitWin. In every other case the 1-second lose countdown runs.
                    bool haveAliveBosses = haveMultyboss;
                    if (haveMultyboss)
                    {
                        foreach (var entityKV in ECS.EntityManager.GetEnemys())
                        {
                            // 如果敌方Boss还存在
                            if (entityKV.Value.Status.action != Com_Status.Action.Death)
                            {
                                haveAliveBosses = false;
                                break;
                            }
                        }
                    }
                    if (!haveAliveBosses)
                    {
                        ECS.PublicStatus.status = Com_PublicStatus.Type.Free;
                        ECS.Winner.waitTime -= Time.deltaTime;
                        if (ECS.Winner.waitTime < 0)
                        {
                            ECS.Winner.status = Com_Winner.Status.Lose;
                            BattleLose();
                        }
                    }
                    else
                    {
                        ECS.Winner.status = Com_Winner.Status.WaitWin;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns false outside the Wait and Free phases. Otherwise it returns true only when every
    /// active entity's action is Wait, Free or Death.
    /// </summary>
    private bool IsUnitAnimEnd()
    {
        if (ECS.PublicStatus.status != Com_PublicStatus.Type.Wait && ECS.PublicStatus.status != Com_PublicStatus.Type.Free)
        {
            return false;
        }
        foreach (var entityKv in ECS.EntityManager.activeEntitys)
        {
            //技能结束动画的状态是施法状态且动画状态为待机
            if (entityKv.Status.action != Com_Status.Action.Wait && entityKv.Status.action != Com_Status.Action.Free && entityKv.Status.action != Com_Status.Action.Death )
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Ends the current wave. It blocks input, puts the winner state back to Battling, destroys the
    /// enemy objects, advances the wave, clears wave buffs and hides the enemy UI. The type-2 talk
    /// is matched against currentBattleConfig, which still holds the wave just cleared until
    /// BattleWaveBegin reloads it.
    /// </summary>
    private void WaveEnd()
    {
        ECS.UI.SetBtnEnabled(false);
		ECS.PublicStatus.status = Com_PublicStatus.Type.Free;
        ECS.Winner.status = Com_Winner.Status.Battling;
        // 删除上一波的敌人
        foreach (var entity in ECS.EntityManager.GetEnemys())
        {
            Object.Destroy(entity.Value.Spine.Unit.gameObject);
        }

        // Incremented before BattleWaveBegin, which reads the new value to load the next config.
        ECS.Stage.wave++;

        ECS.Buff.ClearBuffsAtWaveEnd();

        foreach(var ui in ECS.UI.Enemys)
        {
            ui.SetActiveEx(false);
        }
        ECS.Paused = true;
        foreach (var dat in ConfigModel<BattleTalkConfig>.Datas)
        {
            if (dat.Value.wave_id == ECS.Stage.currentBattleConfig.wave_id && dat.Value.type == 2)
            {
                BubbleAVGView.BattleOpen(dat.Value);
                return;
            }
        }
        OnWaveEnd();
    }

    /// <summary>
    /// Unpauses and runs each living user right by half the design width over 1 second. WaveRealEnd
    /// is scheduled 0.5 seconds later, before that move finishes.
    /// </summary>
    public void OnWaveEnd()
    {
        ECS.Paused = false;
        foreach (var entityKv in ECS.EntityManager.users)
        {
            if (entityKv.Value.Status.action != Com_Status.Action.Death)
            {
                var pos = entityKv.Value.Spine.Unit.transform.localPosition;
                pos.x += Utils.DesignWidth / 2;
                ECS.Position.MoveTo(entityKv.Value, pos, 1f, null);
                entityKv.Value.Spine.Unit.Run();
            }
        }

        DelayCall(0.5f, WaveRealEnd);
    }

    /// <summary>
    /// Plays the wave-end effect, then starts the next wave 1 second later.
    /// </summary>
    public void WaveRealEnd()
    {
        ECS.View.EffectView.PlayWaveEnd();
        DelayCall(1f, BattleWaveBegin);
    }

    private void BattleLose()
    {
        OnBattleEnd();
        ECS.StartCoroutine(PlayBattleLose());
    }

    /// <summary>
    /// In a multi-boss battle the boss plays its win pose and the damage dealt is reported as
    /// entry_hp minus current hp, floored at 0. For example, entry 1000 and current 1200 report 0.
    /// Otherwise the failure effect and voice play, and the battle auto-quits after 1.5 seconds
    /// when RepeatBattle is 0 or more and no stop is queued.
    /// </summary>
    private IEnumerator PlayBattleLose()
    {
        if (QuestRequest.HaveMultyBoss)
        {
            yield return new WaitForSeconds(1f);
            AudioPlayer.PlayBGM("battlelose", 0.3f);
            var boss = ECS.EntityManager.BossEntity();
            PlayUnitWinPose(new List<BattleEntity> { boss }, 0.5f, PoseType.Boss_Win);
            int damage = (boss.Unit.entry_hp - ECS.GetParam(boss, BuffType.hp));
            MultyBossRequest.BattleFinished(damage < 0 ? 0 : damage);
        }
        else
        {
            yield return new WaitForSeconds(1f);
            AudioPlayer.PlayBGM("battlelose", 0.3f);
            ECS.View.EffectView.PlayBattleFaild();
            // 由于玩家死亡可能造成死亡了数个单位，此时播放语音以最后一个玩家的语音为准
            if (ECS.Stage.lastDamage != null)
            {
                PlayFaildVoice(ECS.Stage.lastDamage);
            }
            if (BattleHelper.RepeatBattle >= 0 && !BattleHelper.NextRepeatStop)
            {
                yield return new WaitForSeconds(1.5f);
                ECS.View.click_index = 2;
                OnBattleLoseClick();
            }
        }
    }

    /// <summary>
    /// Clears battle buffs, stops the loop through the inherited LoopStop, and pauses the ECS, so
    /// no further fight logic runs while the result plays.
    /// </summary>
    private void OnBattleEnd()
    {
        ECS.Buff.ClearBuffsAtBattleEnd();
        GameOption.BattleFinish();

        ECS.PublicStatus.status = Com_PublicStatus.Type.Free;
        LoopStop = true;
        ECS.Paused = true;
    }

    private void BattleWin()
    {
        OnBattleEnd();
        ECS.StartCoroutine(PlayBattleWin());
    }

    /// <summary>
    /// The multi-boss branch mirrors the lose flow, with the boss death pose and the same damage
    /// report. Otherwise only living users run to the win pose. Victory is shown after the move
    /// plus 1.5 seconds, and the battle auto-quits when RepeatBattle is above 0 and no stop is
    /// queued.
    /// </summary>
    private IEnumerator PlayBattleWin()
    {
        if (QuestRequest.HaveMultyBoss)
        {
            yield return new WaitForSeconds(1f);
            AudioPlayer.PlayBGM("battlewin", 0.3f);
            var boss = ECS.EntityManager.BossEntity();
            PlayUnitWinPose(new List<BattleEntity> { boss }, 0.5f, PoseType.Boss_Death);
            int damage = (boss.Unit.entry_hp - ECS.GetParam(boss, BuffType.hp));
            MultyBossRequest.BattleFinished(damage < 0 ? 0 : damage);
        }
        else
        { 
            yield return new WaitForSeconds(1f);
            ECS.UI.SetActiveEx(false);
            // 由于玩家死亡可能造成死亡了数个单位，此时播放语音以最后一个玩家的语音为准
            if (ECS.Stage.lastDamage != null)
            {
                PlayVictoryVoice(ECS.Stage.lastDamage);
            }
            // 只有存活的单位可以奔跑
            var runEntities = new List<BattleEntity>();
            foreach (var kv in ECS.EntityManager.users)
            {
                if (kv.Value.Status.action != Com_Status.Action.Death)
                {
                    runEntities.Add(kv.Value);
                }
            }
            float t = 0.5f;
            AudioPlayer.PlayBGM("battlewin", 0.3f);
            PlayUnitWinPose(runEntities, t, PoseType.Normal);

            yield return new WaitForSeconds(t + 1.5f);
            ECS.View.EffectView.PlayBattleVictory();
            if (BattleHelper.RepeatBattle > 0 && !BattleHelper.NextRepeatStop)
            {
                yield return new WaitForSeconds(1.5f);
                ECS.View.click_index = 1;
                OnBattleWinClick();
            }
        }
    }

    /// <summary>
    /// Lays the units out 266 apart around x = 0, with boss_center as the leftmost x. For example,
    /// 3 units give boss_center -266 and positions -266, 0 and 266, while 1 unit sits at 0. The
    /// Normal pose only zooms the camera to 350. The boss poses zoom to 300 and also move the
    /// camera to (boss_center, 0, -500).
    /// </summary>
    private void PlayUnitWinPose(List<BattleEntity> list, float t, PoseType type)
    {
        float dis = 266;
        //敌人BOSS的位置是战斗的中心点
        float boss_center = - dis * (list.Count - 1) / 2;
        if (type == PoseType.Normal)
        {
            Anim.CameraScale ca = Anim.Action.AddAction<Anim.CameraScale>(ECS.Screen.BattleCamera);
            ca.ReleaseType = Anim.ReleaseType.ReleaseAction;
            ca.End = 350;
            ca.Duration = t;
        }
        else
        {
            Anim.CameraScale ca = Anim.Action.AddAction<Anim.CameraScale>(ECS.Screen.BattleCamera);
            ca.ReleaseType = Anim.ReleaseType.ReleaseAction;
            ca.End = 300;
            ca.Duration = t;
            Anim.MoveTo cmt = Anim.Action.AddAction<Anim.MoveTo>(ECS.Screen.BattleCamera);
            cmt.ReleaseType = Anim.ReleaseType.ReleaseAction;
            cmt.EndPos = new Vector3(boss_center, 0, -500);
            cmt.Duration = t;
        }

        for (int i = 0; i < list.Count; i++)
        {
            var entity = list[i];
            var lastPos = -220f;
            var pos = boss_center + dis * i;
            // Target y is -220 for Normal, the unit's current y for Boss_Win, and 0 for
            // Boss_Death.
            if (type == PoseType.Normal)
            {
                entity.Spine.Unit.Run();
            }
            else if (type == PoseType.Boss_Win)
            {
                lastPos = entity.Spine.Unit.transform.localPosition.y;
            }
            else
            {
                lastPos = 0;
            }
            // Runs on arrival: Normal units idle and then play the win animation, and a Boss_Win
            // boss idles. Boss_Death gets no follow-up here.
            ECS.Position.MoveTo(entity, new Vector3(pos, lastPos, 300), t, () =>
            {
                if (type == PoseType.Normal) {
                    entity.Spine.Unit.Idle(true);
                    entity.Spine.Unit.Win(2, 1.5f);
                }
                else if (type == PoseType.Boss_Win)
                {
                    entity.Spine.Unit.Idle(false);
                }
            });
        }
    }

    #region 声音部分
    /// <summary>
    /// The voice line is chosen by the role config and the unit's star.
    /// </summary>
    private void PlayVictoryVoice(BattleEntity entity)
    {
        var role = ConfigModel<RoleConfig>.Get(entity.Info.id);
        role.PlayBattleVictoryVoice(entity.Info.star);
    }

    private void PlayFaildVoice(BattleEntity entity)
    {
        var role = ConfigModel<RoleConfig>.Get(entity.Info.id);
        role.PlayBattleFailVoice(entity.Info.star);
    }

    #endregion

    public void OnBattleLoseClick()
    {
        QuitBattle(false);
    }

    public void OnBattleWinClick()
    {
        QuitBattle(true);
    }

    /// <summary>
    /// Reports the result for each battle type, with 0 for a win and 1 for a loss. A boss activity
    /// reports damage per config_id as entry_hp minus current hp with no floor; enemies that share
    /// a config_id overwrite one another, so the last one wins. Other battle types report nothing
    /// here.
    /// </summary>
    public void QuitBattle(bool win)
    {
        if (BattleHelper.Type == BattleHelper.BattleType.BossActivityBattle)
        {
            Dictionary<int, int> damageInfo = new Dictionary<int, int>();
            foreach (var entityGroup in ECS.EntityManager.enemys)
            {
                foreach (var enemy in entityGroup)
                {
                    damageInfo[enemy.Value.Info.config_id] = enemy.Value.Unit.entry_hp - ECS.GetParam(enemy.Value, BuffType.hp);
                }
            }
            BossActivityRequest.EndFight(damageInfo,BossActivityModel.currActId);
        }
        else if (BattleHelper.Type == BattleHelper.BattleType.QuestBattle)
        {
            QuestRequest.EventBattleEnd(win ? 0 : 1, null);
        }
        else if (BattleHelper.Type == BattleHelper.BattleType.EncounterBattle)
        {
            QuestRequest.EventEncounterEnd(win ? 0 : 1);
        }
    }

    private enum PoseType
    {
        Normal, Boss_Win, Boss_Death
    }

    public void PlayWinner(int team)
    {

    }
}
