/*
 * Keeps reusable clones of one template component. The PoolObject getter hands out a clone and
 * moves it from the inactive list to the active list. Assigning a clone back through the setter
 * deactivates it and parks it for the next get. The template itself is switched on and is never
 * handed out. IPooling components on each clone are told which pool owns them when the clone is
 * created.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace Ralrenix
{
	public interface IPooling<T> where T : MonoBehaviour
	{
		void SetOwnPool(Pool<T> _ownPool);
	}

	public class Pool<T> where T : MonoBehaviour
	{
		T poolObject;
		List<T> poolActive;
		List<T> poolInActive;
		
		bool capped;
		bool hidden;

		public Pool(T obj)
		{
			this.poolActive = new List<T>();
			this.poolInActive = new List<T>();
			this.poolObject = obj;
			this.poolObject.gameObject.SetActive(true);
		}

		public Pool(T obj, int preInstantiated) : this(obj)
		{
			for(int i = 0; i < preInstantiated; i++)
			{
				T go = GameObject.Instantiate(this.poolObject);
				// Renames clones by index, so a template named Coin yields Coin_0, Coin_1 and so
				// on.
				go.name = go.name.Replace("(Clone)","_"+i);

				IPooling<T>[] pool = go.GetComponents<IPooling<T>>();
				if(pool.Length > 0)
				{
					foreach(IPooling<T> p in pool)
						p.SetOwnPool(this);
				}
				// Assigning to the property runs the setter, which deactivates the fresh clone and
				// files it as inactive.
				this.PoolObject = go;
			}
		}

		/// <summary>
		/// This body runs last in the constructor chain, after the pre-instantiation loop, so that
		/// loop runs with capped and hidden still false.
		/// </summary>
		public Pool(T obj, int preInstantiated, bool hardCapped, bool hidden) : this(obj, preInstantiated, hardCapped)
		{
			this.hidden = hidden;
		}

		public Pool(T obj, int preInstantiated, bool hardCapped) : this(obj, preInstantiated)
		{
			this.capped = hardCapped;
		}

		public T PoolObject
		{
			get
			{
				// Takes the most recently returned instance first, popping from the end of the
				// list.
				if(this.poolInActive.Count != 0)
				{
					T temp = this.poolInActive[this.poolInActive.Count-1];
					this.poolInActive.RemoveAt(this.poolInActive.Count-1);
					temp.gameObject.SetActive(true);

					if(this.hidden)
					{
						temp.hideFlags = HideFlags.None;		
					}

					this.poolActive.Add(temp);
					return temp;
				}
				else
					return this.capped ? null : this.AddActive();
			}
			set
			{
				if(this.poolActive.Contains(value))
					this.poolActive.Remove(value);
				value.gameObject.SetActive(false);
				
				if(this.hidden)
				{
					value.hideFlags = HideFlags.HideInHierarchy;
				}
				
				this.poolInActive.Add(value);
			}
		}

		/// <summary>
		/// The new clone counts as active at once, and only the one IPooling component that
		/// GetComponent finds is given the pool.
		/// </summary>
		T AddActive()
		{
			T temp = GameObject.Instantiate(this.poolObject);
			IPooling<T> pool = temp.GetComponent<IPooling<T>>();
			if(pool != null)
			{
				pool.SetOwnPool(this);
			}
			this.poolActive.Add(temp);
			return temp;
		}
	}

}
