/*
 * Runs callbacks on a later tick of the engine tick manager, which the singleton joins when it is
 * constructed. CallLater and CallLaterMore put items on a pending list. Each OnTick first moves
 * every pending item to the execute list. It then calls each item that is not flagged stopExecute
 * and has a call, and logs any exception so the rest still run. Finally it clears the execute
 * list. A callback that queues work while it runs adds to the pending list, so that work runs on
 * the next tick rather than the current one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 延迟更新,在当前帧逻辑全部执行完后执行的更新
/// </summary>
public class DelayUpdate : Singleton<DelayUpdate>, Engine.ITick {

    /// <summary>
    /// 延时回调
    /// </summary>
    public delegate void DelayCall( params object[] list);
    /// <summary>
    /// 单个延时回调项
    /// </summary>
    public class DelayCallItem {
        public DelayCall call;
        public object[] args;
        /// <summary>
        /// Setting this to true on a returned item skips its call when the tick reaches it, though
        /// the item stays queued until then.
        /// </summary>
        public bool stopExecute;
    }

    /// <summary>
    /// 即将加入队列
    /// </summary>
    private List<DelayCallItem> addToQueues = new List<DelayCallItem>();
    /// <summary>
    /// 队列项
    /// </summary>
    private List<DelayCallItem> executeItems = new List<DelayCallItem>();

    public DelayUpdate() {
        Singleton<global::Engine.TickManager>.Instance.AddTick( this );
    }

    /// <summary>
    /// 注册延时回调(队列中不可添加过多的同一回调)
    /// </summary>
    /// <param name="call"></param>
    /// <param name="args"></param>
    public DelayCallItem CallLater( DelayCall call, params object[] args ) {
        // Only the pending list is searched, so a call already moved to execution can be queued
        // again. A match returns the existing item and ignores the new args.
        for ( int i = 0; i < addToQueues.Count; i ++ ) {
            if ( addToQueues[ i ].call == call ) {
                return addToQueues[ i ];
            }
        }
        DelayCallItem item = new DelayCallItem();
        item.call = call;
        item.args = args;
        item.stopExecute = false;
        addToQueues.Add( item );
        return item;
    }

    /// <summary>
    /// 多加一个到队列中,用相同的删除时需要删除全部或是使用索引删除
    /// </summary>
    /// <param name="call"></param>
    /// <param name="args"></param>
    public void CallLaterMore( DelayCall call, params object[] args ) {
        DelayCallItem item = new DelayCallItem();
        item.call = call;
        item.args = args;
        item.stopExecute = false;
        addToQueues.Add( item );
    }

    public void OnTick( float dt ) {
        if ( addToQueues.Count > 0 ) {
            for ( int i = 0; i < addToQueues.Count; i ++ ) {
                executeItems.Add( addToQueues[ i ] );
            }
            addToQueues.Clear();
        }
 
        if ( executeItems.Count > 0 ) {
            DelayCallItem item;
            for ( int i = 0; i < executeItems.Count; i ++ ) {
                try {
                    item = executeItems[ i ];
                    if ( item.stopExecute == false && item.call != null ) {
                        item.call( item.args );
                    }
                } catch (Exception ex ) {
                    Logger.LogError( "执行延迟回调报错:" + ex.Message + "\r\n" + ex.StackTrace);
                }
            }
            executeItems.Clear();
        }
    }


}
