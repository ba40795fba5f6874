/* The little of jQuery the pages' registered scripts call ($(sel).css/text/val/modal/show/hide/
   offset/animate), the dialogs (.modal) and the row picker: a click on a grid row copies one of its
   cells into a hidden field. No network here, so no CDN. */
(function () {
    function Q(items) { this.items = items; this.length = items.length; }
    Q.prototype.each = function (f) { for (var i = 0; i < this.items.length; i++) f.call(this.items[i], i, this.items[i]); return this; };
    Q.prototype.css = function (k, v) { if (v === undefined) return this.items.length ? getComputedStyle(this.items[0])[k] : undefined; return this.each(function () { this.style[k] = v; }); };
    Q.prototype.text = function (t) { if (t === undefined) return this.items.length ? this.items[0].textContent : ''; return this.each(function () { this.textContent = t; }); };
    Q.prototype.html = function (t) { if (t === undefined) return this.items.length ? this.items[0].innerHTML : ''; return this.each(function () { this.innerHTML = t; }); };
    Q.prototype.val = function (v) { if (v === undefined) return this.items.length ? this.items[0].value : undefined; return this.each(function () { this.value = v; }); };
    Q.prototype.show = function () { return this.css('display', ''); };
    Q.prototype.hide = function () { return this.css('display', 'none'); };
    Q.prototype.modal = function (a) { return this.each(function () { this.style.display = (a === 'hide') ? 'none' : 'block'; this.classList.toggle('in', a !== 'hide'); }); };
    Q.prototype.offset = function () { var r = this.items.length ? this.items[0].getBoundingClientRect() : { top: 0, left: 0 }; return { top: r.top + window.pageYOffset, left: r.left + window.pageXOffset }; };
    Q.prototype.animate = function (p) { if (p && p.scrollTop !== undefined) window.scrollTo(0, p.scrollTop); return this; };
    Q.prototype.on = function (ev, f) { return this.each(function () { this.addEventListener(ev, f); }); };
    Q.prototype.click = function (f) { return f ? this.on('click', f) : this.each(function () { this.click(); }); };
    Q.prototype.prop = function (k, v) { if (v === undefined) return this.items.length ? this.items[0][k] : undefined; return this.each(function () { this[k] = v; }); };
    Q.prototype.attr = function (k, v) { if (v === undefined) return this.items.length ? this.items[0].getAttribute(k) : undefined; return this.each(function () { this.setAttribute(k, v); }); };
    Q.prototype.find = function (s) { var r = []; this.each(function () { r = r.concat(Array.prototype.slice.call(this.querySelectorAll(':scope ' + s))); }); return new Q(r); };
    Q.prototype.focus = function () { if (this.items.length) this.items[0].focus(); return this; };
    window.$ = window.jQuery = function (s) {
        if (typeof s === 'function') { if (document.readyState === 'loading') document.addEventListener('DOMContentLoaded', s); else s(); return; }
        if (typeof s !== 'string') return new Q(s && s.nodeType ? [s] : [document.documentElement]);
        return new Q(Array.prototype.slice.call(document.querySelectorAll(s)));
    };

    /* Row picker: every row of the grid (after its header) copies cell `cell` into the hidden
       field; the picked row gets class "sel". */
    window.wmsPickRows = function (gridId, hiddenId, cell) {
        $(function () {
            var grid = document.getElementById(gridId), hidden = document.getElementById(hiddenId);
            if (!grid || !hidden) return;
            var rows = grid.querySelectorAll('tr');
            for (var i = 0; i < rows.length; i++) {
                if (rows[i].querySelector('th') || rows[i].cells.length <= (cell || 0)) continue;
                rows[i].addEventListener('click', function () {
                    var sel = grid.querySelectorAll('tr.sel');
                    for (var j = 0; j < sel.length; j++) sel[j].classList.remove('sel');
                    this.classList.add('sel');
                    hidden.value = this.cells[cell || 0].textContent.trim();
                });
                if (hidden.value && rows[i].cells[cell || 0].textContent.trim() === hidden.value) rows[i].classList.add('sel');
            }
        });
    };
    /* Several rows with a quantity: each row's <input class="cant"> with a number > 0 becomes
       "ID,Cant" plus empty fields up to `fields` per entry, entries joined by "|", in the hidden
       field (the ID from the column headed `idColumn`). */
    window.wmsPickMany = function (gridId, hiddenId, idColumn, fields) {
        $(function () {
            var grid = document.getElementById(gridId), hidden = document.getElementById(hiddenId);
            if (!grid || !hidden) return;
            var head = grid.rows.length ? grid.rows[0].cells : [], col = -1;
            for (var i = 0; i < head.length; i++) if (head[i].textContent.trim() === idColumn) col = i;
            if (col < 0) return;
            grid.addEventListener('input', function () {
                var list = [];
                for (var r = 1; r < grid.rows.length; r++) {
                    var q = grid.rows[r].querySelector('input.cant'), c = q ? parseFloat(q.value) : 0;
                    if (c > 0) { var e = [grid.rows[r].cells[col].textContent.trim(), q.value.trim()]; while (e.length < fields) e.push(''); list.push(e.join(',')); }
                }
                hidden.value = list.join('|');
            });
        });
    };
    /* Dialogs (.modal blocks): a [data-dismiss] element inside closes them. */
    $(function () {
        $('[data-dismiss="modal"]').on('click', function (e) { e.preventDefault(); var m = this.closest('.modal'); if (m) $(m).modal('hide'); });
    });
})();
