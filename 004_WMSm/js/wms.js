/* The app's own scripts, on jQuery (lib/jquery: Debian's libjs-jquery; the dialogs are Bootstrap's,
   lib/bootstrap4): the row pickers. A click on a grid row copies one of its cells into a hidden field. */

/* Row picker: every row of the grid (after its header) copies cell `cell` into the hidden
   field; the picked row gets class "sel". */
function wmsPickRows(gridId, hiddenId, cell) {
    cell = cell || 0;
    $(function () {
        var grid = $('#' + gridId), hidden = $('#' + hiddenId);
        if (!hidden.length) return;
        grid.find('tr').filter(function () { return !$(this).find('th').length && this.cells.length > cell; }).each(function () {
            if (hidden.val() && $(this.cells[cell]).text().trim() === hidden.val()) $(this).addClass('sel');
        }).on('click', function () {
            grid.find('tr.sel').removeClass('sel');
            $(this).addClass('sel');
            hidden.val($(this.cells[cell]).text().trim());
        });
    });
}

/* Several rows with a quantity: each row's <input class="cant"> with a number > 0 becomes
   "ID,Cant" plus empty fields up to `fields` per entry, entries joined by "|", in the hidden
   field (the ID from the column headed `idColumn`). */
function wmsPickMany(gridId, hiddenId, idColumn, fields) {
    $(function () {
        var grid = $('#' + gridId);
        var col = grid.find('tr').first().children().filter(function () { return $(this).text().trim() === idColumn; }).last().index();
        if (col < 0) return;
        grid.on('input', function () {
            var list = [];
            grid.find('tr').slice(1).each(function () {
                var q = $(this).find('input.cant');
                if (parseFloat(q.val()) > 0) {
                    var e = [$(this.cells[col]).text().trim(), q.val().trim()];
                    while (e.length < fields) e.push('');
                    list.push(e.join(','));
                }
            });
            $('#' + hiddenId).val(list.join('|'));
        });
    });
}
