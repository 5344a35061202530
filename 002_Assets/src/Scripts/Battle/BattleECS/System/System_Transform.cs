/*
 * Places and moves battle units on screen. Reset puts a unit at its team slot, shifted outward,
 * and records that spot as entryPos; Entry then snaps or tweens the unit there. Each frame, Update
 * steps every active entity toward the nearest eligible opponent until it is in attack range.
 * SavePos and LoadPos bracket temporary repositioning, and the list overload shifts a group of
 * effect receivers together.
 */
using System.Collections.Generic;
using DG.Tweening;
using Anim;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

public  class System_Transform : BattleECSSystem
{
    public void Reset(BattleEntity entity)
    {
        // Slots are laid out four per team, so team 1 with posIndex 2 reads Positions[6]. Player
        // units then move left by 800 plus attack range and enemies move right by the same. The
        // exception is enemies with entry_type above 0, which are placed at local (300, -100).
        int count = entity.Team.team * 4 + entity.Position.posIndex;
        var pos = ECS.Screen.Positions[count];
        entity.Spine.Unit.transform.position = pos.position;
        
        if(entity.Team.team == 0)
        {
            entity.Spine.Unit.transform.localPosition -= new Vector3(800 + entity.Unit.attackRange, 0);
        }
        else
        {
            EnemyInfoConfig info_config = ConfigModel<EnemyInfoConfig>.Get(entity.Info.id);
            if (info_config.entry_type > 0)
            {
                Vector3 pvec = entity.Spine.Unit.transform.localPosition;
                pvec.x = 300;
                pvec.y = -100;
                entity.Spine.Unit.transform.localPosition = pvec;
            }
            else
                entity.Spine.Unit.transform.localPosition += new Vector3(800 + entity.Unit.attackRange, 0);
        }
        // The spot reached here becomes both the current position and the entry target used by
        // Entry.
        entity.Position.position = entity.Spine.Unit.transform.localPosition;
        entity.Position.entryPos = entity.Spine.Unit.transform.localPosition;
    }


    /// <summary>
    /// Units flagged entry snap to entryPos and play their own Entry. The rest run toward entryPos
    /// with a MoveTo that removes itself when done, and only the call marked first reports entry
    /// completion.
    /// </summary>
    public void Entry(BattleEntity entity,bool first)
    {
        if (entity.Info.entry)
        {
            entity.Spine.Unit.SetActiveEx(true);
            entity.Spine.Unit.transform.localPosition = entity.Position.entryPos;
            entity.Spine.Unit.Entry();
            return;
            
        }
            var action = Action.AddAction<MoveTo>(entity.Spine.Unit);
            action.Delay = entity.Info.entry_delay;
            action.ReleaseType = ReleaseType.ReleaseAction;
            // Delay plus move time equals the configured entry time: 2000 ms with a 0.5 s delay
            // gives a 1.5 s move, 2 s in total.
            action.Duration = ConfigModel<GameConfigConfig>.User.battle_unit_entry_time/1000f - entity.Info.entry_delay;

            action.EndPos = entity.Position.entryPos;
            entity.Spine.Unit.Run();
            action.OnFinished.AddListener(() =>
            {
                entity.Spine.Unit.ShowIdle();
                if(first)BattleECS.ECS.Progress.OnUnitEntryFinished();
            });
        
    }
    
    /// <summary>
    /// Saves the local position and parent for LoadPos. For enemies, the inner Spine node is offset
    /// by BossCenter: the first pair when the unit is the target, the third and fourth values
    /// otherwise.
    /// </summary>
    public void SavePos(BattleEntity entity,bool isTarget = false)
    {
        entity.Position.position = entity.Spine.Unit.transform.localPosition;
        entity.Position.parent = entity.Spine.Unit.transform.parent;
        EnemyInfoConfig info_config = ConfigModel<EnemyInfoConfig>.Get(entity.Info.id);
        if (entity.Team.team == 1)
        {
            if (isTarget)
            {
                if (info_config.BossCenter.Count > 0)
                {
                    entity.Spine.Unit.Spine.transform.localPosition = new Vector3(info_config.BossCenter[0], info_config.BossCenter[1]);
                    Utils.Log(entity.Spine.Unit.Spine.transform.localPosition);
                }
            }
            else
            {
                if (info_config.BossCenter.Count > 2)
                {
                    entity.Spine.Unit.Spine.transform.localPosition = new Vector3(info_config.BossCenter[2], info_config.BossCenter[3]);
                }
            }
        }
    }
    
    public void LoadPos(BattleEntity entity)
    {
        // The parent is restored before the local position so that the position applies in the
        // original parent's space. The Spine node offset set by SavePos is then cleared.
        entity.Spine.Unit.transform.SetParent(entity.Position.parent);
        entity.Spine.Unit.transform.localPosition = entity.Position.position;
        entity.Spine.Unit.Spine.transform.localPosition = Vector3.zero;
    }
    
    /// <summary>
    /// One-shot local-space tween to pos lasting time seconds; cb runs on finish, just before the
    /// action component is destroyed.
    /// </summary>
    public void MoveTo(BattleEntity entity, Vector3 pos, float time, UnityAction cb)
    {
        var action = Action.AddAction<MoveTo>(entity.Spine.Unit);
        action.EndPos = pos;
        action.ReleaseType = ReleaseType.ReleaseAction;
        action.Duration = time;
        if (cb != null) action.OnFinished.AddListener(cb);
    }
    
    /// <summary>
    /// Per-frame approach step. Nothing moves outside the Wait phase, for dead or skill-casting
    /// units, or while stop_chance is above zero.
    /// </summary>
    public void MoveTo(BattleEntity entity)
    {
        if (ECS.PublicStatus.status != Com_PublicStatus.Type.Wait)
        {
            return;
        }
        
        if (entity.Status.action == Com_Status.Action.Death)
        {
            return;
        }
        
        if (entity.Status.action == Com_Status.Action.Skill)
        {
            return;
        }
        if (ECS.GetParam(entity, BuffType.stop_chance) > 0)
        {
            return;
        }
        BattleEntity near = FindNear(entity.Team.team);
        if (near != null)
        {

            if (entity.Spine.Unit.FaceToEntity(near))
            {
                if (!ECS.Target.IsInAttackRange(entity, near))
                {
                    entity.Spine.Unit.Run();
                    // FaceToEntity decides the direction: true steps toward +x, false toward -x.
                    // The step is moveSpeed scaled by timeScale for each frame, not by frame time,
                    // so moveSpeed 3 at timeScale 2 moves 6 units every frame.
                    entity.Spine.Unit.transform.localPosition += new Vector3(entity.Unit.moveSpeed * Time.timeScale , 0);
                }
                else
                {
                    entity.Spine.Unit.Idle(false);
                }

            }
            else
            {
                if (!ECS.Target.IsInAttackRange(entity, near))
                {
                    entity.Spine.Unit.Run();
                    entity.Spine.Unit.transform.localPosition -= new Vector3(entity.Unit.moveSpeed * Time.timeScale , 0);
                }
                else
                {
                    entity.Spine.Unit.Idle(false);
                }
            }


        }
    }

    /// <summary>
    /// Player units search the enemies for the lowest x; enemies search the users for the highest
    /// x. Dead units and units with a non-zero smoke_attack value are skipped, and the result is
    /// null when none qualify.
    /// </summary>
    public BattleEntity FindNear(int srcTeam)
    {
        BattleEntity result = null;
        if (srcTeam == 0)
        {
            float minX = 99999;
            foreach (var entity in ECS.EntityManager.GetEnemys())
            {
                if (entity.Value.Status.action != Com_Status.Action.Death)
                {
                    if(ECS.GetParam(entity.Value,BuffType.smoke_attack) != 0)continue;
                    if (entity.Value.Spine.Unit.transform.localPosition.x < minX)
                    {
                        minX = entity.Value.Spine.Unit.transform.localPosition.x;
                        result = entity.Value;
                    }
                }
            }
        }
        else
        {
            float maxX = -99999;
            foreach (var entity in ECS.EntityManager.users)
            {
                if (entity.Value.Status.action != Com_Status.Action.Death)
                {
                    if(ECS.GetParam(entity.Value,BuffType.smoke_attack) != 0)continue;
                    if (entity.Value.Spine.Unit.transform.localPosition.x > maxX)
                    {
                        maxX = entity.Value.Spine.Unit.transform.localPosition.x;
                        result = entity.Value;
                    }
                }
            }
        }
        return result;
    }

    public override void Update()
    {
        foreach (var entity in ECS.EntityManager.activeEntitys)
        {
            MoveTo(entity);
        }
    }
    
    /// <summary>
    /// Moves the group so that its average local position lands on pos while keeping the offsets
    /// between targets. Targets at (0,0) and (100,0) average (50,0), so pos (200,0) puts them at
    /// (150,0) and (250,0). An empty list moves nothing.
    /// </summary>
    public void MoveTo(List<ActionEventSendObject> targets,UnityEngine.Vector3 pos)
    {
        UnityEngine.Vector3 avg = UnityEngine.Vector3.zero;
        foreach (var target in targets)
        {
            avg += target.transform.localPosition;
        }
        avg = avg / targets.Count;
        foreach (var target in targets)
        {
            target.transform.localPosition = pos + (target.transform.localPosition - avg);
        }
    }
}
