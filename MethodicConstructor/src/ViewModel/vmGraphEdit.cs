/*
 * Edits one graph's component list. The add command appends a blank component and the delete
 * command removes the one passed to it. After each change, Graph is announced so bound views
 * re-read it.
 */
using MethodicDescriptionLib;
using System;
using System.Collections.Generic;
using Utilities.MVVM;
using CommonLib;

namespace MethodicConstructor.ViewModel {
    public class vmGraphEdit : MultiViewWorkspace<View.viewGraphEdit> {

        #region Поля
     
        MethodicDescription methodic;

        GraphDescription graph;
        
        #endregion

        public vmGraphEdit(GraphDescription graph, MethodicDescription methodic)
            : base() {
            Graph = graph;
            this.methodic = methodic;
        }

        #region Свойства

        /// <summary>
        /// Редактируемый график
        /// </summary>
        public GraphDescription Graph {
            get { return graph; }
            set { graph = value; }
        }

        #endregion

        #region Команды

        /// <summary>
        /// A new command object is built on every read. It can run only while a graph is set.
        /// </summary>
        public ObjectRelayCommand AddComponentCommand{
            get { return new ObjectRelayCommand(OnAddComponentExecute, OnAddComponentCanExecute); }
        }
        protected void OnAddComponentExecute(Object obj) {

            try {
                // A failure while adding is wrapped in UnknownException instead of propagating,
                // and the Graph notification below is still raised.
                graph.Components.Add(new GraphComponentDescription());
            } catch (Exception e) {
                UnknownException ex = new UnknownException(e);
            }

            OnPropertyChanged("Graph");
        }
        protected Boolean OnAddComponentCanExecute(Object obj) {
            return graph != null;
        }

        public RelayCommand<GraphComponentDescription> DelComponentCommand{
            get { return new RelayCommand<GraphComponentDescription>(OnDelComponentExecute, OnDelComponentCanExecute); }
        }
        /// <summary>
        /// Removes exactly the component passed in. CanExecute requires both a graph and a non-null
        /// component.
        /// </summary>
        protected void OnDelComponentExecute(GraphComponentDescription component) {
            graph.Components.Remove(component);
            OnPropertyChanged("Graph");
        }
        protected Boolean OnDelComponentCanExecute(GraphComponentDescription component) {
            return graph != null && component != null;
        }
        
        #endregion

    }
}
