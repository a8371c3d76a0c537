/*
 * Holds the game's umpires and assigns their positions. SetUmpires takes a list and initialises
 * each umpire with the shared executor and the position whose enum value equals its index, so list
 * order decides who stands where. ClearUmpires disposes every umpire, drops the list and returns
 * it, or returns a new empty list when none was set. ForEach does nothing when there are no
 * umpires.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Game
{

    public class UmpireCollection : IDisposable, IEnumerable
    {
        private IExecute _executor = null;
        private List<Umpire> _umpires = null;
        
		public UmpireCollection (IExecute executor)
		{
			_executor = executor;
				
		}    	
    
		#region IEnumerable implementation

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _umpires.GetEnumerator();
		}

		#endregion

        

        public List<Umpire> Umpires
        {
            get { return _umpires;}

        }

		public void SetUmpires(List<Umpire> umpires)
		{
			_umpires = umpires;
			
			for (int i = 0; i < _umpires.Count; i++)
			{
				_umpires[i].Init(_executor, (eUmpirePosition) i);
			}
		}


        /// <summary>
        /// The returned list still holds the disposed umpires.
        /// </summary>
        public List<Umpire> ClearUmpires()
        {
            List<Umpire> umpires = _umpires;

            if(_umpires != null)
            {
    			foreach (Umpire umpire in _umpires)
    			{
    				umpire.Dispose();
    			}

                _umpires = null;
            }
            else
            {
                umpires = new List<Umpire>();
            }

            return umpires;
        }

        public void ForEach(System.Action<Umpire> predicate)
        {
            if(_umpires != null && _umpires.Count > 0)
            { 
            	_umpires.ForEach((Umpire r) => 
            	{
            				predicate(r);
            	});

            }
        }


        #region IDisposable implementation

        public void Dispose ()
        {
            
        }

        #endregion
    }
}
